/*
 * Contract exposing a single one-year price as a double.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface IOneYearPriceProvider
    {
        double GetOneYearPrice();
    }
}
