/*
 * Describes short and long subscription plans by initial price, recurring price, period length and
 * unit, plus an unlimited-period price.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface ISubscriptionPricesProvider
    {
        double GetInitialShortPeriodPrice();
        double GetShortPeriodPrice();
        int GetShortPeriodLength();
        string GetShortPeriodUnit();
        double GetInitialLongPeriodPrice();
        double GetLongPeriodPrice();
        int GetLongPeriodLength();
        string GetLongPeriodUnit();
        double GetUnlimitedPeriodPrice();
    }
}
