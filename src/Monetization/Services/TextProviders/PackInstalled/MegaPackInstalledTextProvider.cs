/*
 * Provides the title, message and button caption for the mega pack's installed window, all fixed
 * at construction.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    using Monetization.Resources;

    public class MegaPackInstalledTextProvider : IPackInstalledTextProvider
    {
        public MegaPackInstalledTextProvider()
        {
            PackInstalledWindowText = Monetization.FVCMegaPackInstalledWindowText;
            PackInstalledWindowTitle = Monetization.FVCMegaPackInstalledWindowTitle;
            // Uses the MegaPackInstalledSuccessButton caption instead of the plain OK used by most
            // installed-window providers; the web pack provider uses it too.
            PackInstalledButtonText = DravotoCommon.MegaPackInstalledSuccessButton;
        }

        public string PackInstalledWindowTitle { get; private set; }
        public string PackInstalledWindowText { get; private set; }
        public string PackInstalledButtonText { get; private set; }
    }
}
