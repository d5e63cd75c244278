using Common.Tools;

namespace Common.Experiments.Tools
{
    /// <summary>
    /// Payment parameters that also record which experiment variant produced the payment.
    /// </summary>
    public interface IExtendablePaymentParametersBuilder : IPaymentParametersBuilder
    {
        void AppendExperimentInfo(PaymentExperimentInfo experimentInfo);
    }
}
