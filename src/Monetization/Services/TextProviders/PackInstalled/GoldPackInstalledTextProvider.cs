/*
 * Provides the title, message and button caption for the gold pack's installed window, captured
 * from resources once in the constructor.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    using Monetization.Resources;

    public class GoldPackInstalledTextProvider : IPackInstalledTextProvider
    {
        public GoldPackInstalledTextProvider()
        {
            PackInstalledWindowTitle = Monetization.FVCGoldPackInstalled;
            PackInstalledWindowText = Monetization.FVCGoldPackWasInstalledSuccessfully;
            // The button caption is the shared OK resource from the Common namespace, not from
            // Monetization.
            PackInstalledButtonText = DravotoCommon.OK;
        }

        public string PackInstalledWindowTitle { get; private set; }
        public string PackInstalledWindowText { get; private set; }
        public string PackInstalledButtonText { get; private set; }
    }
}
