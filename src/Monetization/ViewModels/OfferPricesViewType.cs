/*
 * Right and Up alias TwoPrices and ThreePrices; the equal values cannot be told apart at runtime.
 */
namespace Monetization.ViewModels
{
    public enum OfferPricesViewType
    {
        TwoPrices,
        ThreePrices,
        Right = TwoPrices,
        Up = ThreePrices
    }
}
