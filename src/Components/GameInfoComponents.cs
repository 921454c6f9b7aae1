// Components of the GameInfo context.
using Entitas;
using Entitas.CodeGeneration.Attributes;

[GameInfo, Event(EventTarget.Self)]
public class GameTipsComponent : IComponent {
    public TipsInfo TipInfo;
}

/// <summary>
/// Unique with an Any event: there is one shield counter for the context, and every listener hears
/// each change to it.
/// </summary>
[GameInfo, Unique, Event(EventTarget.Any)]
public class ItemShieldComponent : IComponent {
    public bool Add;
    public int Count;
}

[GameInfo]
public class PauseComponent : IComponent {
    public float OldTimeScale;
}

/// <summary>
/// Both areas come in the same event, so a listener has the current and total area together.
/// </summary>
[GameInfo, Event(EventTarget.Self)]
public class SliceInfoComponent : IComponent {
    public float CurrentArea;
    public float TotalArea;
}

[GameInfo, Unique, Event(EventTarget.Any)]
public class StateInfoComponent : IComponent {
    public BattleState State;
}
