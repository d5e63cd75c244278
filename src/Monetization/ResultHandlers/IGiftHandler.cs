/*
 * Receives continue and shown notifications from a gift view; unlike the barrier handler it has no
 * close.
 */
namespace Monetization.ResultHandlers
{
    public interface IGiftHandler
    {
        void HandleContinue();
        void HandleShown();
    }
}
