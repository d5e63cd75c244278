/*
 * Receives accept and shown notifications from a barrier view, plus close through ICloseHandler.
 */
namespace Monetization.ResultHandlers
{
    public interface IBarrierHandler : ICloseHandler
    {
        void HandleAccept();
        void HandleShown();
    }
}
