/*
 * Provides the title, message and OK caption for the super sale pack, using the activated-message
 * resources rather than installed ones.
 */
namespace Monetization.Services.TextProviders.PackInstalled
{
    using Common;
    using Monetization.Resources;

    public class SuperSalePackInstalledTextProvider : IPackInstalledTextProvider
    {
        public SuperSalePackInstalledTextProvider()
        {
            // The title and text come from Msg-prefixed keys, unlike the FVC keys of the other
            // pack providers.
            PackInstalledWindowText = Monetization.MsgSuperSalePackActivatedText;
            PackInstalledWindowTitle = Monetization.MsgSuperSalePackActivatedTitle;
            PackInstalledButtonText = DravotoCommon.OK;
        }

        public string PackInstalledWindowTitle { get; private set; }
        public string PackInstalledWindowText { get; private set; }
        public string PackInstalledButtonText { get; private set; }
    }
}
