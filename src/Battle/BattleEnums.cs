public enum BattleState
{
    Battle_None,
    Battle_Init,
    Battle_Running,
    Battle_Pause,
    Battle_Lose,
    Battle_PreEnd,
    Battle_WaitRelive,
    Battle_End
}

public enum BridgeState
{
    UIStart,
    UIPause,
    UIResume,
    UIRestart,
    UIQuit,
    UIRelive,
    UIWinner
}

public enum GameInfoType
{
    DartCount,
    ObstacleCount,
    HitObstacleCount
}

public enum DestroyType
{
    NormalDestroy,
    BombDestroy
}

public enum SlashStatus
{
    Normal,
    Slashing
}

public enum TouchState
{
    TouchNone,
    TouchDown,
    TouchUp
}

public enum TipsType
{
    DotLine,
    // The warning the cut check sends is the dotted line the info view draws.
    Waringline = DotLine,
    SlashRay,
    SlashRay_Power,
    DeadDart
}

/// <summary>
/// ItemNotRun is the default, so a fresh ItemInfo starts on the next item pass.
/// </summary>
public enum ItemState
{
    ItemNotRun,
    ItemRun,
    ItemDestroy
}

public enum TutorialType
{
    REDLINE,
    HAND
}

public enum TutorialOperation
{
    SLASH
}

/// <summary>
/// Stored as a number in the dart table (DRDarts.Type).
/// </summary>
public enum DartType
{
    Normal = 0,
    Doom = 1,
    DoomChild = 2,
    Dragon = 3,
    DragonChild = 4,
    Path = 5,
    Fession = 6,
    FessionChild = 7
}

public enum DoomDartStatus
{
    Normal,
    Beeping,
    WillExplode
}

public enum FissionDartStatus
{
    Normal,
    Fission,
    Recovery
}

public enum MoveFromToStatus
{
    From,
    To
}

public enum ObstacleStatus
{
    Normal,
    Hurt
}

public enum ObstacleType
{
    Normal = 0,
    Edge = 1
}

/// <summary>
/// How a shape moves: not at all, along a line, or turning. The callers name it PathType,
/// RotateType and MovePathType (see the aliases in PathTypeAliases.cs).
/// </summary>
public enum PathType
{
    Null = 0,
    Line = 1,
    RotateCW = 2,
    RotateCCW = 3
}

public enum LevelState
{
    None = 0,
    Battle = 1,
    FullStar = 2,
    Lock = 3
}

public enum LoadingType
{
    None,
    LevelPreload,
    LevelUnPreload
}

public enum GameToViewInfo
{
    PowerOn,
    PowerOff
}
