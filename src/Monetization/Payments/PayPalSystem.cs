/*
 * Starts a PayPal purchase the same way as the FastSpring system. It generates a link for the
 * payment info, reports the session id to analytics when a sender exists, and then has the
 * executor open the link as a Uri.
 */
using System;
using Common.Tools;
using Common.Tools.Web;

namespace Monetization.Payments
{
    public class PayPalSystem : IPaymentSystem
    {
        private readonly IExecutor _executor;
        private readonly IUrlOpener _urlOpener;
        private readonly ILinkGenerator _linkGenerator;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        public PayPalSystem(
            IExecutor executor, 
            IUrlOpener urlOpener,
            ILinkGenerator linkGenerator, 
            IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _executor = executor;
            _urlOpener = urlOpener;
            _linkGenerator = linkGenerator;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        public void Pay(IPaymentInfo paymentInfo)
        {
            var paymentLink = _linkGenerator.GenerateLinkFor(paymentInfo);
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);
            // The Uri is built inside the delegate, so an invalid link fails only when the
            // executor runs it, after the analytics send has already happened.
            _executor.Execute(() => _urlOpener.OpenUrl(new Uri(paymentLink)));
        }
    }
}
