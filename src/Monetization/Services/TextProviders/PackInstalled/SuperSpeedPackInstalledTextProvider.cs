/*
 * Provides the title, message and OK caption for the super speed pack's installed window, read
 * from resources when constructed.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    using Monetization.Resources;

    public class SuperSpeedPackInstalledTextProvider : IPackInstalledTextProvider
    {
        public SuperSpeedPackInstalledTextProvider()
        {
            // The captions are snapshots, so a later change of UI culture does not update an
            // existing instance.
            PackInstalledWindowText = Monetization.FVCSuperSpeedPackWasInstalledSuccessfully;
            PackInstalledWindowTitle = Monetization.FVCSuperSpeedPackInstalled;
            PackInstalledButtonText = DravotoCommon.OK;
        }

        public string PackInstalledWindowTitle { get; private set; }
        public string PackInstalledWindowText { get; private set; }
        public string PackInstalledButtonText { get; private set; }
    }
}
