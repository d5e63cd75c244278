/*
 * Starts a FastSpring purchase in three steps. It generates the link for the payment info, reports
 * the payment session to analytics when a sender was supplied, and then opens the link through the
 * executor.
 */
using System;
using Common.Tools;
using Common.Tools.Web;

namespace Monetization.Payments
{
    public class FastSpringSystem : IPaymentSystem
    {
        private readonly IExecutor _executor;
        private readonly IUrlOpener _urlOpener;
        private readonly ILinkGenerator _linkGenerator;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        public FastSpringSystem(IExecutor executor, IUrlOpener urlOpener, ILinkGenerator linkGenerator, IWebPaymentAnalyticsSender paymentAnalyticsSender)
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
            // The link is parsed into a Uri inside the delegate, so a malformed or relative link
            // throws UriFormatException wherever the executor runs it, after analytics has already
            // been sent.
            _executor.Execute(() => _urlOpener.OpenUrl(new Uri(paymentLink)));
        }
    }
}
