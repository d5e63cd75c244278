/*
 * Provides the title, message and OK caption for the premium pack's installed window, captured
 * from FVD resource keys in the constructor.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    using Monetization.Resources;

    public class PremiumPackInstalledTextProvider : IPackInstalledTextProvider
    {
        public PremiumPackInstalledTextProvider()
        {
            // Assignment order is irrelevant because each property is set once, independently.
            PackInstalledWindowText = Monetization.FVDPremiumPackWasInstalledSuccessfully;
            PackInstalledWindowTitle = Monetization.FVDPremiumPackInstalled;
            PackInstalledButtonText = DravotoCommon.OK;
        }

        public string PackInstalledWindowTitle { get; private set; }
        public string PackInstalledWindowText { get; private set; }
        public string PackInstalledButtonText { get; private set; }
    }
}
