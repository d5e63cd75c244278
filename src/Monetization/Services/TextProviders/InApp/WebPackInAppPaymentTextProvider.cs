/*
 * Supplies the in-app payment title for the web pack from a resource string.
 */
namespace Monetization.Services.TextProviders.InApp
{
    using Monetization.Resources;

    public class WebPackInAppPaymentTextProvider : IInAppPaymentTextProvider
    {
        #region Implementation of IInAppPaymentTextProvider

        /// <summary>
        /// Re-read from resources on every access; nothing is cached.
        /// </summary>
        public string Title { get { return Monetization.FVCInstallDravotoVideoConverterWebPack; } }

        #endregion
    }
}
