// Components held by more than one context.
using Entitas;
using Entitas.CodeGeneration.Attributes;

/// <summary>
/// Listed for three contexts, so Entitas generates a separate component for each of Game, GameInfo
/// and Render.
/// </summary>
[Game, GameInfo, Render]
public class AssetComponent : IComponent {
    public string AssetName;
}

[Game, Render, Event(EventTarget.Self)]
public class DestroyedComponent : IComponent {
    public DestroyType Type;
}

[Game, Render]
public class DestroyFrameComponent : IComponent {
    public int Value;
}

[Game, Render, Event(EventTarget.Self)]
public class PositionComponent : IComponent {
    public UnityEngine.Vector2 Position;
}

/// <summary>
/// Has no fields; adding it is the signal, and the Self event tells listeners on the entity.
/// </summary>
[Game, GameInfo, Render, Event(EventTarget.Self)]
public class TeardownComponent : IComponent {
}
