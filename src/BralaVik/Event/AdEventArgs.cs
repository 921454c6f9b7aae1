using GameFramework.Event;

namespace BralaVik
{
    public class AdEventArgs : GameEventArgs
    {
        /// <summary>
        /// An advert has ended: its type and whether it was watched to the end.
        /// </summary>
        public AdEventArgs(Logic.Ad.AD_Type type, bool isSuccess)
        {
            this.type = type;
            this.isSuccess = isSuccess;
        }

        public Logic.Ad.AD_Type type { get; private set; }

        public bool isSuccess { get; private set; }

        public override void Clear()
        {
        }

        public override int Id => EventId;

        public static readonly int EventId = typeof(AdEventArgs).GetHashCode();
    }
}
