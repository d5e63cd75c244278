/*
 * Provides the title, message and OK caption for the infinite pack's installed window, read from
 * resources when the object is built.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    using Monetization.Resources;

    public class InfinitePackInstalledTextProvider : IPackInstalledTextProvider
    {
        public InfinitePackInstalledTextProvider()
        {
            // Uses FAC-prefixed resource keys, unlike the FVC and FVD keys of the other
            // installed-window providers.
            PackInstalledWindowText = Monetization.FACInfinitePackInstalledWindowText;
            PackInstalledWindowTitle = Monetization.FACInfinitePackInstalledWindowTitle;
            PackInstalledButtonText = DravotoCommon.OK;
        }

        public string PackInstalledWindowTitle { get; private set; }
        public string PackInstalledWindowText { get; private set; }
        public string PackInstalledButtonText { get; private set; }
    }
}
