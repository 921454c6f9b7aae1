// Components of the Render context.
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Render]
public class HeadingComponent : IComponent {
    public float Value;
}

[Render]
public class ItemCoinComponent : IComponent {
    public int number;
}
