/*
 * Immutable pair of a payment session id and the offer being bought. The payment systems read the
 * id for analytics, and the in-app system also reads the offer when opening the payment.
 */
using System;

namespace Monetization.Payments
{
    public class PaymentInfo : IPaymentInfo
    {
        public PaymentInfo(Guid paymentSessionId, IOffer offer)
        {
            PaymentSessionId = paymentSessionId;
            Offer = offer;
        }

        public Guid PaymentSessionId { get; }

        public IOffer Offer { get; }
    }
}
