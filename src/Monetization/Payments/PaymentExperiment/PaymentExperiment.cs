namespace Monetization.Payments.PaymentExperiment
{
    /// <summary>
    /// The payment link the backend chose and the experiment variant it belongs to; both are
    /// empty when the backend has none.
    /// </summary>
    public class PaymentExperiment
    {
        public string Link { get; set; }

        public string Variant { get; set; }
    }
}
