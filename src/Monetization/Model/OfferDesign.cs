/*
 * Offer-design variants; Default is the zero value, so an unset field reads as Default.
 */
namespace Monetization.Model
{
    public enum OfferDesign
    {
        Default,
        NewGoldPack,
        NewMegaPack, 
        MegaPackEverywhere,
        WeekAdvancedSubscription,
        MegaPackForWeek,
        RBLimitedWeekAdvancedSubscription
    }
}
