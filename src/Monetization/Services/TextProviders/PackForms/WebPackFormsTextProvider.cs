/*
 * Builds the same set of purchase-form and payment-button texts as the infinite pack provider,
 * with its own header and top text and a formatted first description row.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackForms
{
    public class WebPackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; }
        public string PurchaseBodyTopText { get; }
        public string PurchaseBodyDescriptionText { get; }
        public string PurchaseBodyAdditionalDescriptionText { get; }
        public string PayPalButtonText { get; }
        public string PayWithCardButtonText { get; }

        public WebPackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterWebPack;
            PurchaseBodyTopText = Resources.Monetization.FVCUnlimitedConversionForInternetVideos;
            // string.Format puts 80 into placeholder {0} of the resource template, and it throws
            // FormatException if that template refers to a higher placeholder index.
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.PayWithCardButtonText;
        }
    }
}
