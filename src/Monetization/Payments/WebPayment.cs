using System;
using Common.Tools;

namespace Monetization.Payments
{
    /// <summary>
    /// A payment made on a web page; the link carries the analytics session guid so that the
    /// purchase can be matched to the attempt.
    /// </summary>
    public abstract class WebPayment
    {
        private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;

        protected WebPayment(IWebPaymentAnalyticsSender webPaymentAnalyticsSender)
        {
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
            AnalyticSessionGuid = Guid.NewGuid();
        }

        public Guid AnalyticSessionGuid { get; protected set; }

        /// <summary>
        /// Makes the link carry the payment session id given by the caller.
        /// </summary>
        public void SetPaymentSessionGuid(Guid paymentSessionGuid)
        {
            AnalyticSessionGuid = paymentSessionGuid;
        }

        public abstract string GenerateLink();
    }
}
