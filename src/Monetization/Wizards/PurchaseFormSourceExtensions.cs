/*
 * Turns each way of opening the mega pack purchase form into the fixed string that analytics
 * receive. The strings do not follow the enum names, so analytics reports depend on this exact
 * mapping.
 */
namespace Monetization.Wizards
{
    public static class PurchaseFormSourceExtensions
    {
        public static string ToAnalyticsString(this MegaPackPurchaseFormSource purchaseFormSource)
        {
            switch (purchaseFormSource)
            {
                case MegaPackPurchaseFormSource.FromMenu:
                    return "help_menu";
                
                case MegaPackPurchaseFormSource.FromAds:
                    return "main_window";
                
                case MegaPackPurchaseFormSource.FromMainWindowButton:
                    return "new_megapack_button";
                
                case MegaPackPurchaseFormSource.FromWizard:
                    return "wizard";
                
                // Any value without a mapping, including a value cast from an integer, throws
                // instead of sending an unknown label.
                default:
                    throw new System.ArgumentOutOfRangeException("purchaseFormSource", purchaseFormSource, null);
            }
        }
    }
}
