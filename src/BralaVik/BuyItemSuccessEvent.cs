/*
 * Announces a successful item purchase as a payload-free game event, identified by its type's hash
 * code.
 */
namespace BralaVik
{
    public class BuyItemSuccessEvent: GameFramework.Event.GameEventArgs
    {
        public BuyItemSuccessEvent()
        {
        }

        public override void Clear()
        {

        }

        public override int Id => EventId;

        public static readonly int EventId = typeof(BuyItemSuccessEvent).GetHashCode();
    }  
}
