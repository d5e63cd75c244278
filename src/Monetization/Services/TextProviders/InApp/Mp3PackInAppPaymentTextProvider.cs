/*
 * Supplies the Mp3 pack's in-app payment title, read from the resources on each access.
 */
namespace Monetization.Services.TextProviders.InApp
{
    public class Mp3PackInAppPaymentTextProvider : IInAppPaymentTextProvider
    {
        public string Title
        {
            get
            {
                return Resources.Monetization.FVCInstallDravotoVideoConverterMp3Pack;
            }
        }
    }
}
