using System;

namespace Common.Tools
{
    /// <summary>
    /// Reports a buy attempt with its payment session id to the payment statistics server.
    /// </summary>
    public interface IWebPaymentAnalyticsSender
    {
        void Send(Guid paymentSessionId);
    }
}
