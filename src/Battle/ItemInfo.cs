/// <summary>
/// A value type: ItemHandleSystem copies it out of the component and writes it back.
/// </summary>
public struct ItemInfo
{
    public int ID;
    public ItemState State;
    public float StartTime;
    public float Duration;
}
