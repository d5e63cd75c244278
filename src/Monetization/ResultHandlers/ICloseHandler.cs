/*
 * Receives a close action; the barrier, enter-key, offer and Stripe cart handlers extend this
 * interface.
 */
namespace Monetization.ResultHandlers
{
    public interface ICloseHandler
    {
        void HandleClose();
    }
}
