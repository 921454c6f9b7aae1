/*
 * Empty abstract base whose protected constructor lets only subclasses be created.
 */
namespace BralaVik {
    
    public abstract class ShareSDKImpl {
        
        protected ShareSDKImpl() {
        }
    }
}
