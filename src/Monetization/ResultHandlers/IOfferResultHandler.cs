/*
 * Receives offer view results: close, already-have-key, and the chosen IOffer for PayPal or card
 * payment.
 */
using Monetization.Payments;

namespace Monetization.ResultHandlers
{
    public interface IOfferResultHandler : ICloseHandler
    {
        void HandleAlreadyHaveKey();
        void HandlePayWithPayPal(IOffer offer);
        void HandlePayWithCard(IOffer offer);
    }
}
