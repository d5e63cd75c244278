/*
 * Three named pack combinations as an enum; nothing else is attached here.
 */
namespace Monetization.Model.FVC
{
    public enum SuperSalePacksSet
    {
        GoldBrandingPremium,
        PremiumSubtitles,
        GoldSubtitlesPremium
    }
}
