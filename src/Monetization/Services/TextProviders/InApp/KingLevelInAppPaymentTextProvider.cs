/*
 * Supplies the King level in-app payment title, which reads the same resource entry as the Gold
 * pack provider.
 */
namespace Monetization.Services.TextProviders.InApp
{
    public class KingLevelInAppPaymentTextProvider : IInAppPaymentTextProvider
    {
        public string Title
        {
            get
            {
                return Resources.Monetization.FVCInstallDravotoVideoConverterGoldPack;
            }
        }
    }
}
