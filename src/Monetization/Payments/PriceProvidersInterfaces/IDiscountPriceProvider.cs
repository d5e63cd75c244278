/*
 * Supplies a discounted price as a double alongside the discount as an integer.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface IDiscountPriceProvider
    {
        double GetDiscountPrice();
        int GetDiscount();
    }
}
