/*
 * Supplies one product's price both with and without its discount.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface ISingleDiscountPriceProvider
    {
        double GetPriceWithDiscount();
        double GetPriceWithoutDiscount();
    }
}
