namespace Monetization.Payments.Stripe
{
    /// <summary>
    /// Finer outcome, naming which card field was rejected.
    /// </summary>
    public enum StripeOperationStatus
    {
        Success,
        Fail,
        CommonStripeError,
        InvalidCardNumber,
        InvalidCVC,
        InvalidExpiryYear,
        InvalidExpiryMonth
    }
}
