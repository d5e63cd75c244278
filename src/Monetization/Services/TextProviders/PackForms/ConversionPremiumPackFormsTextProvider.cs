/*
 * Supplies the purchase form texts for the conversion variant of the premium pack. Every string is
 * read from resources once in the constructor and served through read-only properties.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    using Monetization.Resources;

    public class ConversionPremiumPackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public ConversionPremiumPackFormsTextProvider()
        {
            // Shares the header key with KingLevelFormsTextProvider. The description rows are the
            // plain subscription-plan rows, with no formatted number.
            PurchaseHeader = Monetization.FVDInstallDravotoVideoDownloaderPremiumPack;
            PurchaseBodyTopText = Monetization.FVDConvertToMp3AndAvi;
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
