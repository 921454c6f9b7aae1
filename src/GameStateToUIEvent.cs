/// <summary>
/// Passes one BattleState value to UI listeners, read back through State.
/// </summary>
public class GameStateToUIEvent : GameFramework.Event.GameEventArgs
{
    private readonly BattleState _battleState;
    
    public GameStateToUIEvent(BattleState state)
    {
        _battleState = state;
    }
    
    public override void Clear()
    {
        
    }

    public override int Id => EventId;

    public BattleState State => _battleState;

    /// <summary>
    /// The type's hash code is the event key that subscription and dispatch match on.
    /// </summary>
    public static readonly int EventId = typeof(GameStateToUIEvent).GetHashCode();
}
