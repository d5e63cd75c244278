/*
 * Supplies the purchase form texts for a remove-branding form that uses FVD resource keys, with
 * every string read from resources once at construction.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    using Monetization.Resources;

    public class FvdRemoveBrandingPackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public FvdRemoveBrandingPackFormsTextProvider()
        {
            // Uses the full premium pack header, the same key as PremiumPackFormsTextProvider,
            // while the top text comes from FVDRemoveBranding. The description rows are used
            // unformatted.
            PurchaseHeader = Monetization.FVDInstallDravotoVideoDownloaderPremiumPackFull;
            PurchaseBodyTopText = Monetization.FVDRemoveBranding;
            PurchaseBodyDescriptionText = Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText = Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Monetization.PayPalButtonText;
            PayWithCardButtonText = Monetization.PayWithCardButtonText;
        }

        public string PurchaseHeader { get; private set; }
        public string PurchaseBodyTopText { get; private set; }
        public string PurchaseBodyDescriptionText { get; private set; }
        public string PurchaseBodyAdditionalDescriptionText { get; private set; }
        public string PayPalButtonText { get; private set; }
        public string PayWithCardButtonText { get; private set; }
    }
}
