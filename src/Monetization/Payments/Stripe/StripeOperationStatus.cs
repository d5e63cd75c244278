/*
 * Outcomes of Stripe operations, including specific card validation failures.
 */
namespace Monetization.Payments.Stripe
{
    public enum StripeOperationStatus
    {
        Success,
        Fail,
        CommonStripeError,
        InvalidCardNumber,
        InvalidCVC,
        InvalidExpiryYear,
        InvalidExpiryMonth,
        Declined,
        /// <summary>
        /// These aliases share numeric values with earlier members, so they compare equal to them,
        /// and Enum.ToString may report either name.
        /// </summary>
        CardNumberError = InvalidCardNumber,
        CvcError = InvalidCVC,
        ExpireYearError = InvalidExpiryYear,
        ExpireMonthError = InvalidExpiryMonth,
        ReceiverMessage = Declined
    }
}
