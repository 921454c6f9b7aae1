/// <summary>
/// Carries an item id as an integer; ItemID reads the public itemID field, which stays writable.
/// </summary>
public class UseItemToGameEvent : GameFramework.Event.GameEventArgs
{
    public int itemID;
    
    public UseItemToGameEvent(int itemID)
    {
        this.itemID = itemID;
    }

    /// <summary>
    /// Resets nothing, so itemID keeps its value.
    /// </summary>
    public override void Clear()
    {
    }

    public override int Id => EventId;
    
    public int ItemID => itemID;

    public static readonly int EventId = typeof(UseItemToGameEvent).GetHashCode();
}
