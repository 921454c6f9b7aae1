/// <summary>
/// Reports current and total area as two floats fixed at construction, so listeners can derive
/// progress, e.g. CurArea 30 over TotalArea 120 gives 0.25.
/// </summary>
public class GameInfoToUIEvent : GameFramework.Event.GameEventArgs
{
    private readonly float _totalArea;
    private readonly float _curArea;
    
    /// <summary>
    /// Argument order is current area first, then total.
    /// </summary>
    public GameInfoToUIEvent(float curArea,float totalArea)
    {
        _curArea = curArea;
        _totalArea = totalArea;
    }
    
    public override void Clear()
    {
        
    }

    public override int Id => EventId;

    public float CurArea => _curArea;
    public float TotalArea => _totalArea;

    public static readonly int EventId = typeof(GameInfoToUIEvent).GetHashCode();
}
