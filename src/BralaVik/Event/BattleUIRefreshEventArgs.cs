using GameFramework.Event;

namespace BralaVik
{
    public class BattleUIRefreshEventArgs : GameEventArgs
    {
        /// <summary>
        /// The battle screen refreshes its item bar; the data is not read.
        /// </summary>
        public BattleUIRefreshEventArgs(object data)
        {
        }

        public override void Clear()
        {
        }

        public override int Id => EventId;

        public static readonly int EventId = typeof(BattleUIRefreshEventArgs).GetHashCode();
    }
}
