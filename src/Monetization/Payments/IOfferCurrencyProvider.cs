/*
 * Contract for supplying the single currency in which offers are priced.
 */
namespace Monetization.Payments
{
    public interface IOfferCurrencyProvider
    {
        Currency GetCurrency();
    }
}
