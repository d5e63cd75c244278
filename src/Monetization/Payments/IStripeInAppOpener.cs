/*
 * Contract for opening a Stripe payment for given payment info inside the app.
 */
namespace Monetization.Payments
{
    public interface IStripeInAppOpener
    {
        void OpenInApp(IPaymentInfo paymentInfo);
    }
}
