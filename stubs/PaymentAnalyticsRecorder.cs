// Stand-in for the vendor's payment statistics server (IWebPaymentAnalyticsSender): records the
// payment session id of every buy attempt.
using System;
using System.Collections.Generic;
using Common.Tools;

namespace Stubs
{
    public class PaymentAnalyticsRecorder : IWebPaymentAnalyticsSender
    {
        private readonly List<Guid> _sessionIds = new List<Guid>();

        public IReadOnlyList<Guid> SessionIds => _sessionIds;

        public void Send(Guid paymentSessionId)
        {
            _sessionIds.Add(paymentSessionId);
        }
    }
}
