namespace Monetization.Payments.Stripe
{
    /// <summary>
    /// Body of a failed charge or subscription answer of the billing backend.
    /// </summary>
    public class TransactionResult
    {
        public CompletionResult CompletionResult { get; set; }

        public string Message { get; set; }
    }
}
