/*
 * Supplies the subtitles pack purchase form texts. The header and top text are pack-specific,
 * while the description rows and button captions are shared resources.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    using Monetization.Resources;

    public class SubtitlesPackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; private set; }
        public string PurchaseBodyTopText { get; private set; }
        public string PurchaseBodyDescriptionText { get; private set; }
        public string PurchaseBodyAdditionalDescriptionText { get; private set; }
        public string PayPalButtonText { get; private set; }
        public string PayWithCardButtonText { get; private set; }

        public SubtitlesPackFormsTextProvider()
        {
            PurchaseHeader = Monetization.FVCInstallDravotoVideoConverterSubtitlesPack;
            PurchaseBodyTopText = Monetization.FVCSubtitlesPack;
            // 80 fills the shared first-row resource's format placeholder. If that resource lacks
            // a placeholder the argument is ignored, and a malformed one throws FormatException.
            PurchaseBodyDescriptionText = string.Format(Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Monetization.PayPalButtonText;
            PayWithCardButtonText = Monetization.PayWithCardButtonText;
        }
    }
}
