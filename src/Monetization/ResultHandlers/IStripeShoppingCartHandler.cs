/*
 * Receives Stripe shopping cart results besides close. Stripe pay clicks, successful payments and
 * PayPal tab opening carry IPaymentInfo, and PayPal clicks carry the IOffer. Failures and tab
 * closing carry nothing.
 */
using Monetization.Payments;

namespace Monetization.ResultHandlers
{
    public interface IStripeShoppingCartHandler : ICloseHandler
    {
        void HandlePayWithStripeButtonClicked(IPaymentInfo paymentInfo);
        void HandlePayWithPayPalButtonClicked(IOffer offer);
        void HandlePaymentProcessSuccessful(IPaymentInfo paymentInfo);
        void HandlePaymentProcessFail();
        void HandleCardPreCheckFail();
        void HandlePayPalTabOpened(IPaymentInfo paymentInfo);
        void HandlePayPalTabClosed();
    }
}
