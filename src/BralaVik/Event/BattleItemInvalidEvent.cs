using GameFramework.Event;

namespace BralaVik
{
    /// <summary>
    /// A held item was used up in battle (e.g. a shield absorbed a hit); Count is what is left.
    /// </summary>
    public class BattleItemInvalidEvent : GameEventArgs
    {
        public BattleItemInvalidEvent(int itemID, int count)
        {
            ItemID = itemID;
            Count = count;
        }

        public int ItemID { get; private set; }

        public int Count { get; private set; }

        public override void Clear()
        {
        }

        public override int Id => EventId;

        public static readonly int EventId = typeof(BattleItemInvalidEvent).GetHashCode();
    }
}
