/*
 * Supplies crossed-out prices for short, long and unlimited subscription periods, as doubles.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface ICrossedOutSubscriptionPricesProvider
    {
        double GetCrossedOutShortPeriodPrice();
        double GetCrossedOutLongPeriodPrice();
        double GetCrossedOutUnlimitedPeriodPrice();
    }
}
