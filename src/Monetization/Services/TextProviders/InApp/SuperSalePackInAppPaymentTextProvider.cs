/*
 * Supplies the super sale pack's in-app payment title, read from the resources on each access.
 */
namespace Monetization.Services.TextProviders.InApp
{
    public class SuperSalePackInAppPaymentTextProvider : IInAppPaymentTextProvider
    {
        public string Title {
            get
            {
            return Resources.Monetization.FVCInstallDravotoVideoConverterSuperSalePack;
            }
        }
    }
}
