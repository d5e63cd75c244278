/*
 * Starts a Stripe payment by reporting the payment session to analytics and then opening the
 * in-app Stripe flow with the same payment info.
 */
using Common.Tools;

namespace Monetization.Payments
{
    public class StripePaymentSystem : IPaymentSystem
    {
        private readonly IStripeInAppOpener _stripeInAppOpener;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        public StripePaymentSystem(IStripeInAppOpener stripeInAppOpener, IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _stripeInAppOpener = stripeInAppOpener;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        public void Pay(IPaymentInfo paymentInfo)
        {
            // The analytics sender is optional and is skipped when null; the report is sent before
            // the in-app flow opens.
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);
            _stripeInAppOpener.OpenInApp(paymentInfo);
        }
    }
}
