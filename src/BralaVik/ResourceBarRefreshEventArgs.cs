/*
 * Carries a ResourceBarParam to listeners that refresh a resource bar; the payload is fixed at
 * construction because its setter is private.
 */
using GameFramework.Event;

namespace BralaVik
{
    public class ResourceBarRefreshEventArgs : GameEventArgs
    {
        public ResourceBarRefreshEventArgs(ResourceBarParam data)
        {
            userData = data;
        }

        /// <summary>
        /// Private setter means only the constructor assigns the payload.
        /// </summary>
        public ResourceBarParam userData { get; private set; }

        public override void Clear()
        {
        }

        public override int Id => EventId;

        public static readonly int EventId = typeof(ResourceBarRefreshEventArgs).GetHashCode();
    }
}
