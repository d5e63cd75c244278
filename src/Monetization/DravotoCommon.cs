using System.Globalization;
using System.Resources;

namespace Monetization
{
    /// <summary>
    /// Strongly typed access to the shared strings of DravotoCommon.resx. It sits in the
    /// Monetization namespace so that callers inside Monetization.* find it before the global
    /// DravotoCommon namespace.
    /// </summary>
    internal static class DravotoCommon
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("Monetization.Resources.DravotoCommon", typeof(DravotoCommon).Assembly));

        /// <summary>
        /// Null means the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string MegaPackInstalledSuccessButton => ResourceManager.GetString("MegaPackInstalledSuccessButton", Culture);

        internal static string OK => ResourceManager.GetString("OK", Culture);

        internal static string ReactivateButton => ResourceManager.GetString("ReactivateButton", Culture);

        internal static string ReactivateFailedText => ResourceManager.GetString("ReactivateFailedText", Culture);

        internal static string ReactivateFailedTitle => ResourceManager.GetString("ReactivateFailedTitle", Culture);

        internal static string ReactivateSuccessText => ResourceManager.GetString("ReactivateSuccessText", Culture);

        internal static string ReactivateSuccessTitle => ResourceManager.GetString("ReactivateSuccessTitle", Culture);
    }
}
