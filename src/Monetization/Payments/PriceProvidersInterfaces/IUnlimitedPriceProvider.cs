/*
 * Contract exposing a single unlimited-access price as a double.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface IUnlimitedPriceProvider
    {
        double GetUnlimitedPrice();
    }
}
