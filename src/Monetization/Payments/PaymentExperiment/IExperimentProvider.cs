/*
 * Builds a payment experiment from product, button, amount, country, referrer and an experiment
 * value.
 */
using Analytics;

namespace Monetization.Payments.PaymentExperiment
{
    public interface IExperimentProvider
    {
        PaymentExperiment ProvideExperiment(string productName, string paymentButton, double paymentAmount,
            string country, string referrer, string experimentValue);
    }
}
