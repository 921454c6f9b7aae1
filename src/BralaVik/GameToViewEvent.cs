/*
 * Wraps one GameToViewInfo going from game to view; the instance passed in is stored as given, and
 * its public setter allows later replacement.
 */
namespace BralaVik
{
    public class GameToViewEvent: GameFramework.Event.GameEventArgs
    {
        public GameToViewEvent(GameToViewInfo userData)
        {
            viewInfo = userData;
        }
        
        public GameToViewInfo viewInfo { get; set; }
        
        public override void Clear()
        {

        }

        public override int Id => EventId;

        public static readonly int EventId = typeof(GameToViewEvent).GetHashCode();
    }  
}
