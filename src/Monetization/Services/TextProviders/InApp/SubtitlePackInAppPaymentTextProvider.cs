/*
 * Supplies the subtitles pack's in-app payment title from the resources on each access.
 */
namespace Monetization.Services.TextProviders.InApp
{
    public class SubtitlePackInAppPaymentTextProvider : IInAppPaymentTextProvider
    {
        public string Title
        {
            get { return Resources.Monetization.FVCInstallDravotoVideoConverterSubtitlesPack; }
        }
    }
}
