/*
 * Starts a purchase through the in-app opener rather than a URL opener. It generates the link,
 * reports the payment session to analytics when a sender is present, and then hands the link, pack
 * and offer type to the opener.
 */
using System;
using Common.Tools;

namespace Monetization.Payments
{
    public class InAppFastspringPaymentSystem : IPaymentSystem
    {
        private readonly ILinkGenerator _linkGenerator;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
        private readonly IInAppOpener _inAppOpener;

        public InAppFastspringPaymentSystem(
            ILinkGenerator linkGenerator,
            IWebPaymentAnalyticsSender paymentAnalyticsSender,
            IInAppOpener inAppOpener)
        {
            _linkGenerator = linkGenerator;
            _paymentAnalyticsSender = paymentAnalyticsSender;
            _inAppOpener = inAppOpener;
        }

        public void Pay(IPaymentInfo paymentInfo)
        {
            var paymentLink = _linkGenerator.GenerateLinkFor(paymentInfo);
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);
            // The link is passed as a raw string with no Uri parsing, and the opener is called
            // directly rather than through an executor.
            _inAppOpener.OpenInApp(paymentLink, paymentInfo.Offer.Pack, paymentInfo.Offer.Type);
        }
    }
}
