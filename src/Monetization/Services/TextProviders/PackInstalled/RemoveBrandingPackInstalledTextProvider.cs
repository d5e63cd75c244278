/*
 * Provides the title, message and OK caption for the remove-branding pack's installed window, all
 * read from resources at construction.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    using Monetization.Resources;

    public class RemoveBrandingPackInstalledTextProvider : IPackInstalledTextProvider
    {
        public RemoveBrandingPackInstalledTextProvider()
        {
            PackInstalledWindowTitle = Monetization.FVCRemoveBrandingPackInstalled;
            PackInstalledWindowText = Monetization.FVCRemoveBrandingPackWasInstalledSuccessfully;
            // The OK caption is the shared one from the Common namespace, as in most
            // installed-window providers.
            PackInstalledButtonText = DravotoCommon.OK;
        }

        public string PackInstalledWindowTitle { get; private set; }
        public string PackInstalledWindowText { get; private set; }
        public string PackInstalledButtonText { get; private set; }
    }
}
