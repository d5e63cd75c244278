/*
 * Builds installed-window texts for any pack by substituting the given pack name into shared title
 * and message templates.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    using Monetization.Resources;

    public class PackInstalledTextProvider : IPackInstalledTextProvider
    {
        public PackInstalledTextProvider(string packName)
        {
            // Replaces every exact, case-sensitive %PackName% token. A null packName deletes the
            // token, and a template without it passes through unchanged.
            PackInstalledWindowTitle = Monetization.PackInstalledWindowTitle.Replace("%PackName%", packName);
            PackInstalledWindowText = Monetization.PackInstalledWindowText.Replace("%PackName%", packName);
            PackInstalledButtonText = DravotoCommon.OK;
        }

        public string PackInstalledWindowTitle { get; private set; }
        public string PackInstalledWindowText { get; private set; }
        public string PackInstalledButtonText { get; private set; }
    }
}
