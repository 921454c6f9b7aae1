// Components of the Input context.
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Input]
public class CleanComponent : IComponent {
}

/// <summary>
/// Unique: there is one intersection list for the whole Input context, with LastPoint kept beside
/// it.
/// </summary>
[Input, Unique]
public class IntersectionComponent : IComponent {
    public System.Collections.Generic.List<iSlash.IntersectionPoint> IntList;
    public iSlash.IntersectionPoint LastPoint;
}
