/*
 * Supplies the in-app payment title for the super speed pack from a resource string.
 */
namespace Monetization.Services.TextProviders.InApp
{
    using Monetization.Resources;

    public class SuperSpeedPackInAppPaymentTextProvider:IInAppPaymentTextProvider
    {
        #region Implementation of IInAppPaymentTextProvider

        /// <summary>
        /// Read anew on every access rather than cached.
        /// </summary>
        public string Title { get { return Monetization.FVCInstallDravotoVideoConverterSuperSpeedPack; } }

        #endregion
    }
}
