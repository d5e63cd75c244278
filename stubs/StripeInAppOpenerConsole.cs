// Stand-in for the host's in-app Stripe card window (IStripeInAppOpener): prints the offer it would
// show and remembers the last payment.
using System;
using Monetization.Payments;

namespace Stubs
{
    public class StripeInAppOpenerConsole : IStripeInAppOpener
    {
        public IPaymentInfo LastPaymentInfo { get; private set; }

        public void OpenInApp(IPaymentInfo paymentInfo)
        {
            LastPaymentInfo = paymentInfo;
            var offer = paymentInfo.Offer;
            Console.WriteLine("stripe card window opens: {0} {1} {2} (session {3})",
                offer.Product, offer.Price, offer.Currency.ToCurrencyCode(), paymentInfo.PaymentSessionId);
        }
    }
}
