/*
 * Provides the title, message and OK caption for the subtitles pack's installed window. The values
 * are fixed once the constructor finishes.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    using Monetization.Resources;

    public class SubtitlesPackInstalledTextProvider : IPackInstalledTextProvider
    {
        public SubtitlesPackInstalledTextProvider()
        {
            PackInstalledWindowText = Monetization.FVCSubtitlesPackWasInstalledSuccessfully;
            PackInstalledWindowTitle = Monetization.FVCSubtitlesPackInstalled;
            // Property values never change after construction, since the setters are private and
            // used only here.
            PackInstalledButtonText = DravotoCommon.OK;
        }

        public string PackInstalledWindowTitle { get; private set; }
        public string PackInstalledWindowText { get; private set; }
        public string PackInstalledButtonText { get; private set; }
    }
}
