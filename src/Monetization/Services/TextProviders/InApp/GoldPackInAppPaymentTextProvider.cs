/*
 * Supplies the Gold pack's in-app payment title, read from the resources on each access.
 */
namespace Monetization.Services.TextProviders.InApp
{
    public class GoldPackInAppPaymentTextProvider : IInAppPaymentTextProvider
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
