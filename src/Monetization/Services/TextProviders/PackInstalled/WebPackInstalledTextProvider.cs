/*
 * Provides the title, message and button caption for the web pack's installed window, all set once
 * in the constructor.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    using Monetization.Resources;

    public class WebPackInstalledTextProvider : IPackInstalledTextProvider
    {
        public WebPackInstalledTextProvider()
        {
            PackInstalledWindowText = Monetization.FVCWebPackWasInstalledSuccessfully;
            PackInstalledWindowTitle = Monetization.FVCWebPackInstalled;
            // Shares the MegaPackInstalledSuccessButton caption with MegaPackInstalledTextProvider
            // instead of using the OK caption.
            PackInstalledButtonText = DravotoCommon.MegaPackInstalledSuccessButton;
        }

        public string PackInstalledWindowTitle { get; private set; }
        public string PackInstalledWindowText { get; private set; }
        public string PackInstalledButtonText { get; private set; }
    }
}
