/*
 * Card authorization outcome: StripePayments fills Token on success, and Diagnostics on failure.
 */
namespace Monetization.Payments.Stripe
{
    public class AuthResult
    {
        public string Token { get; set; }
        public StripeOperationStatus Status { get; set; }
        public string Diagnostics { get; set; }
    }
}
