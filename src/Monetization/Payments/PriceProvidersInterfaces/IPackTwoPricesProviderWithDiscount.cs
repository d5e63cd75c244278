namespace Monetization.Payments.PriceProvidersInterfaces
{
    /// <summary>
    /// One-year and unlimited prices of a pack together with its discount.
    /// </summary>
    public interface IPackTwoPricesProviderWithDiscount : IOneYearPriceProvider, IUnlimitedPriceProvider, IDiscountPriceProvider
    {
    }
}
