/// <summary>
/// Hands a BridgeState value from UI to game listeners, exposed read-only through State.
/// </summary>
public class UItoGameEvent : GameFramework.Event.GameEventArgs
{
    private readonly BridgeState _bridgeState;
    
    public UItoGameEvent(BridgeState bridgeState)
    {
        _bridgeState = bridgeState;
    }
    
    public override void Clear()
    {
        
    }

    public override int Id => EventId;

    public BridgeState State => _bridgeState;

    /// <summary>
    /// Computed once per run from the type, so every instance reports the same Id.
    /// </summary>
    public static readonly int EventId = typeof(UItoGameEvent).GetHashCode();
}
