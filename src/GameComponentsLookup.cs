/// <summary>
/// Maps each Game-context component to a fixed slot index, with parallel tables of names and types
/// in that same order. Each constant is a position in both arrays, so Position, 37, picks
/// componentNames[37] "Position" and componentTypes[37] typeof(PositionComponent). GameContext's
/// constructor passes TotalComponents and both arrays to Entitas, which sizes and labels the
/// context's component slots from them. The constants, the two arrays and the total must change
/// together: inserting an entry shifts every later index by one.
/// </summary>
public static class GameComponentsLookup {

    /// <summary>
    /// Indices run from zero with no gaps, and each value is also the position of the matching
    /// entry in componentNames and componentTypes.
    /// </summary>
    public const int Asset = 0;
    public const int Color = 1;
    public const int CutInfo = 2;
    public const int CutInfoListener = 3;
    public const int DardToBamboo = 4;
    public const int DartDoom = 5;
    public const int DartDragonChild = 6;
    public const int DartDragon = 7;
    public const int DartEffect = 8;
    public const int DartEffectListener = 9;
    public const int DartFissionChild = 10;
    public const int DartFission = 11;
    public const int DartFissionRecovery = 12;
    public const int DartIgnoreObstacle = 13;
    public const int DartInfo = 14;
    public const int DartMove = 15;
    public const int DartSlash = 16;
    public const int Destroyed = 17;
    public const int DestroyFrame = 18;
    public const int EffectStatus = 19;
    public const int Electric = 20;
    public const int ElectricPod = 21;
    public const int GameColorListener = 22;
    public const int GameDestroyedListener = 23;
    public const int GameEffectStatusListener = 24;
    public const int GamePositionListener = 25;
    public const int GameTeardownListener = 26;
    public const int ID = 27;
    public const int ItemBonus = 28;
    public const int ItemInfo = 29;
    public const int ItemPowerBlade = 30;
    public const int MainContrller = 31;
    public const int MainInfo = 32;
    public const int MainShape = 33;
    public const int ObstacleInfo = 34;
    public const int PathInfo = 35;
    public const int PathMove = 36;
    public const int Position = 37;
    public const int Rotate = 38;
    public const int RotateListener = 39;
    public const int Settings = 40;
    public const int ShapeHurt = 41;
    public const int ShapeInfo = 42;
    public const int SlashInfo = 43;
    public const int Teardown = 44;
    public const int Tutorial = 45;
    public const int TutorialNext = 46;
    public const int TutorialNotify = 47;
    public const int TutorialNotifyListener = 48;
    public const int TutorialStep = 49;
    /// <summary>
    /// Velocity is the last slot at 50; a component appended after it would take 51, and
    /// TotalComponents would have to become 52.
    /// </summary>
    public const int Velocity = 50;

    /// <summary>
    /// One more than the highest index, 50, because indices start at zero; the context is built
    /// with this many slots.
    /// </summary>
    public const int TotalComponents = 51;

    /// <summary>
    /// Names in index order; an entry must sit at the same position as its constant, for example
    /// "ID" at 27 and "Teardown" at 44.
    /// </summary>
    public static readonly string[] componentNames = {
        "Asset",
        "Color",
        "CutInfo",
        "CutInfoListener",
        "DardToBamboo",
        "DartDoom",
        "DartDragonChild",
        "DartDragon",
        "DartEffect",
        "DartEffectListener",
        "DartFissionChild",
        "DartFission",
        "DartFissionRecovery",
        "DartIgnoreObstacle",
        "DartInfo",
        "DartMove",
        "DartSlash",
        "Destroyed",
        "DestroyFrame",
        "EffectStatus",
        "Electric",
        "ElectricPod",
        "GameColorListener",
        "GameDestroyedListener",
        "GameEffectStatusListener",
        "GamePositionListener",
        "GameTeardownListener",
        "ID",
        "ItemBonus",
        "ItemInfo",
        "ItemPowerBlade",
        "MainContrller",
        "MainInfo",
        "MainShape",
        "ObstacleInfo",
        "PathInfo",
        "PathMove",
        "Position",
        "Rotate",
        "RotateListener",
        "Settings",
        "ShapeHurt",
        "ShapeInfo",
        "SlashInfo",
        "Teardown",
        "Tutorial",
        "TutorialNext",
        "TutorialNotify",
        "TutorialNotifyListener",
        "TutorialStep",
        "Velocity"
    };

    /// <summary>
    /// Component classes in the same order as componentNames, so index i names and types the same
    /// slot; for example, slot 44 holds "Teardown" and TeardownComponent.
    /// </summary>
    public static readonly System.Type[] componentTypes = {
        typeof(AssetComponent),
        typeof(ColorComponent),
        typeof(CutInfoComponent),
        typeof(CutInfoListenerComponent),
        typeof(DardToBambooComponent),
        typeof(DartDoomComponent),
        typeof(DartDragonChildComponent),
        typeof(DartDragonComponent),
        typeof(DartEffectComponent),
        typeof(DartEffectListenerComponent),
        typeof(DartFissionChildComponent),
        typeof(DartFissionComponent),
        typeof(DartFissionRecoveryComponent),
        typeof(DartIgnoreObstacleComponent),
        typeof(DartInfoComponent),
        typeof(DartMoveComponent),
        typeof(DartSlashComponent),
        typeof(DestroyedComponent),
        typeof(DestroyFrameComponent),
        typeof(EffectStatusComponent),
        typeof(ElectricComponent),
        typeof(ElectricPodComponent),
        typeof(GameColorListenerComponent),
        typeof(GameDestroyedListenerComponent),
        typeof(GameEffectStatusListenerComponent),
        typeof(GamePositionListenerComponent),
        typeof(GameTeardownListenerComponent),
        typeof(IDComponent),
        typeof(ItemBonusComponent),
        typeof(ItemInfoComponent),
        typeof(ItemPowerBladeComponent),
        typeof(MainContrllerComponent),
        typeof(MainInfoComponent),
        typeof(MainShapeComponent),
        typeof(ObstacleInfoComponent),
        typeof(PathInfoComponent),
        typeof(PathMoveComponent),
        typeof(PositionComponent),
        typeof(RotateComponent),
        typeof(RotateListenerComponent),
        typeof(SettingsComponent),
        typeof(ShapeHurtComponent),
        typeof(ShapeInfoComponent),
        typeof(SlashInfoComponent),
        typeof(TeardownComponent),
        typeof(TutorialComponent),
        typeof(TutorialNextComponent),
        typeof(TutorialNotifyComponent),
        typeof(TutorialNotifyListenerComponent),
        typeof(TutorialStepComponent),
        typeof(VelocityComponent)
    };
}
