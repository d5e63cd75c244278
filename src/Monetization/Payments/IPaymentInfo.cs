using System;
namespace Monetization.Payments
{
    /// <summary>
    /// PaymentInfo contains information about specific payment
    /// </summary>
    public interface IPaymentInfo
    {
        /// <summary>
        /// PaymentSessionId is needed for Analytics to send buy attempt signal.
        /// </summary>
        Guid PaymentSessionId { get; }

        /// <summary>
        /// Offer being paid for in this payment session.
        /// </summary>
        IOffer Offer { get; }
    }
}
