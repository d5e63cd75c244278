namespace Common.Experiments.Tools
{
    /// <summary>
    /// The experiment variant a product's payment link was chosen by.
    /// </summary>
    public class PaymentExperimentInfo
    {
        public PaymentExperimentInfo(string productName, string variant)
        {
            ProductName = productName;
            Variant = variant;
        }

        public string ProductName { get; }

        public string Variant { get; }
    }
}
