// Components of the Game context.
using Entitas;
using Entitas.CodeGeneration.Attributes;

/// <summary>
/// Event(EventTarget.Self) makes Entitas code generation add listener hooks, so listeners on the
/// same entity hear when this component is added or replaced.
/// </summary>
[Game, Event(EventTarget.Self)]
public class ColorComponent : IComponent {
    public UnityEngine.Color Color;
}

/// <summary>
/// Holds one cut: the point arrays of the two pieces, the cut's two points, and which piece remains
/// and on which side. The two flags have the same names as the last arguments of MeshCreator.Cut
/// and DoesAllowCut.
/// </summary>
[Game, Event(EventTarget.Self)]
public class CutInfoComponent : IComponent {
    public iSlash.ShapePoint[] shapePoints1;
    public iSlash.ShapePoint[] shapePoints2;
    public UnityEngine.Vector2 point1;
    public UnityEngine.Vector2 point2;
    public bool usingFirstShape;
    public bool firstShapeIsToTheRightOfCut;
}

[Game]
public class DardToBambooComponent : IComponent {
    public int TableID;
}

[Game]
public class DartDoomComponent : IComponent {
    public float ExplodeTime;
    public float ElapsedExplodeTime;
    public DoomDartStatus Status;
}

[Game]
public class DartDragonChildComponent : IComponent {
    public int MotherComponentID;
    public float Distance;
}

/// <summary>
/// Has no fields: it is a tag, and having it on an entity is the whole signal.
/// </summary>
[Game]
public class DartDragonComponent : IComponent {
}

[Game, Event(EventTarget.Self)]
public class DartEffectComponent : IComponent {
    public string EffectNodeName;
}

[Game]
public class DartFissionChildComponent : IComponent {
    public float Speed;
    public int MotherComponentID;
}

[Game]
public class DartFissionComponent : IComponent {
    public float StartTime;
    public float FissionTime;
    public float RecoveryTime;
    public float FissionElapsedTime;
    public float RecoveryElapsedTime;
    public float FissionIntervalTime;
    public float RecoveryIntervalTime;
    public int[] ChildIDs;
    public FissionDartStatus Status;
}

[Game]
public class DartFissionRecoveryComponent : IComponent {
}

[Game]
public class DartIgnoreObstacleComponent : IComponent {
}

[Game]
public class DartInfoComponent : IComponent {
    public int TableID;
    public float Speed;
    public float Radius;
    public int Hierarchy;
}

[Game]
public class DartMoveComponent : IComponent {
}

[Game]
public class DartSlashComponent : IComponent {
    public bool CanSlash;
}

[Game, Event(EventTarget.Self)]
public class EffectStatusComponent : IComponent {
    public bool Status;
}

[Game]
public class ElectricComponent : IComponent {
    public int PodComponentID1;
    public int PodComponentID2;
}

[Game]
public class ElectricPodComponent : IComponent {
    public float radius;
}

[Game]
public class IDComponent : IComponent {
    /// <summary>
    /// PrimaryEntityIndex makes Entitas generate a lookup by ID that allows at most one entity for
    /// each value.
    /// </summary>
    [PrimaryEntityIndex]
    public int ID;
}

[Game]
public class ItemBonusComponent : IComponent {
    public int TableID;
    public UnityEngine.Vector2 InitPosition;
}

[Game]
public class ItemInfoComponent : IComponent {
    /// <summary>
    /// EntityIndex, unlike the primary index on IDComponent, lets several entities share one Key
    /// and returns them as a set.
    /// </summary>
    [EntityIndex]
    public string Key;
    public ItemInfo Info;
}

/// <summary>
/// Unique: at most one entity in the context holds this component, and generated context accessors
/// reach it directly.
/// </summary>
[Game, Unique]
public class ItemPowerBladeComponent : IComponent {
}

[Game, Unique]
public class MainContrllerComponent : IComponent {
    public BaseController Controller;
}

[Game]
public class MainInfoComponent : IComponent {
}

[Game]
public class MainShapeComponent : IComponent {
    public iSlash.ShapePoint[] OriginVetices;
}

[Game]
public class ObstacleInfoComponent : IComponent {
    public BralaVik.DRObstacle Info;
}

[Game]
public class PathInfoComponent : IComponent {
    public PathType Type;
    public float RotateValue;
}

[Game]
public class PathMoveComponent : IComponent {
    public float Speed;
    public System.Collections.Generic.List<UnityEngine.Vector2> Path;
    public int CurrTargetPathIndex;
    public MoveFromToStatus Status;
}

[Game, Event(EventTarget.Self)]
public class RotateComponent : IComponent {
    public float Value;
}

/// <summary>
/// Has the same six field names as the MeshCreatorSettings values that MeshCreator reads for its
/// heights, insets and corner size.
/// </summary>
[Game]
public class SettingsComponent : IComponent {
    public float UpperHeight;
    public float UpperInset;
    public float BevelHeight;
    public float BevelInset;
    public float BaseHeight;
    public float CornerBevel;
}

[Game]
public class ShapeHurtComponent : IComponent {
    public float IntervalTime;
    public float Duration;
    public float StartTime;
    public ObstacleStatus Status;
}

[Game]
public class ShapeInfoComponent : IComponent {
    public iSlash.ShapePoint[] shapes;
    public iSlash.ShapePoint[] restShapes;
    public float originArea;
    public float area;
}

[Game, Unique]
public class SlashInfoComponent : IComponent {
    public SlashStatus Status;
    public float FirstIntersectionTime;
}

[Game, Unique]
public class TutorialComponent : IComponent {
    public int LevelID;
    public int TutorialIndex;
    public System.Collections.Generic.List<TutorialInfo> TutorialLists;

    /// <summary>
    /// Done once the index reaches the last entry, not past it. With three tutorials, IsDone is
    /// true at index 2 while GetInfo still returns the last one. An empty list counts as done at
    /// index 0, since 0 &gt;= -1.
    /// </summary>
    public bool IsDone() {
        return TutorialIndex >= TutorialLists.Count - 1;
    }

    /// <summary>
    /// No bounds check: GetInfo is only valid while TutorialIndex lies inside TutorialLists.
    /// </summary>
    public void Next() {
        TutorialIndex++;
    }

    public TutorialInfo GetInfo() {
        return TutorialLists[TutorialIndex];
    }
}

[Game]
public class TutorialNextComponent : IComponent {
}

/// <summary>
/// EventTarget.Any sends the change to listeners anywhere in the context, not only to listeners on
/// this entity.
/// </summary>
[Game, Unique, Event(EventTarget.Any)]
public class TutorialNotifyComponent : IComponent {
    public TutorialOperation Operation;
    public object param;
}

[Game]
public class TutorialStepComponent : IComponent {
    public TutorialInfo Info;
}

[Game]
public class VelocityComponent : IComponent {
    public UnityEngine.Vector2 Value;
}
