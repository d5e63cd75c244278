/*
 * Fetches the payment experiment matching a product, amount, country and referrer.
 */
namespace Monetization.Payments.PaymentExperiment
{
    public interface IPaymentExperimentRetriever
    {
        PaymentExperiment GetExperiment(string productName, double paymentAmount, string country, string referrer);
    }
}
