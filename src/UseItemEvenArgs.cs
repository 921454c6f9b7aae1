/*
 * Carries one DRItems record to listeners; the public Item field can still be reassigned after
 * construction.
 */
using GameFramework.Event;

public class UseItemEvenArgs : GameEventArgs
{
    public BralaVik.DRItems Item;

    public UseItemEvenArgs(BralaVik.DRItems item)
    {
        Item = item;
    }

    public override void Clear()
    {
    }

    public override int Id => EventId;

    public static readonly int EventId = typeof(UseItemEvenArgs).GetHashCode();
}
