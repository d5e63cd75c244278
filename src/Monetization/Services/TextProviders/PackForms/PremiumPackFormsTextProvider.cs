/*
 * Supplies the premium pack purchase form texts from resources. The values are captured once in
 * the constructor and are not refreshed afterwards.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    using Monetization.Resources;

    public class PremiumPackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public PremiumPackFormsTextProvider()
        {
            PurchaseHeader = Monetization.FVDInstallDravotoVideoDownloaderPremiumPackFull;
            // The top text is FVDUpgradeToKingLevel, a different key from the
            // FVCUpgradeToKingLevel used by the gold form. The description rows are used
            // unformatted.
            PurchaseBodyTopText = Monetization.FVDUpgradeToKingLevel;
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
