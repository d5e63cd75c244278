/*
 * Supplies the gold pack purchase form texts. All strings, including one formatted description
 * row, are fixed in the constructor and exposed through read-only properties.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    using Monetization.Resources;

    public class GoldPackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; private set; }
        public string PurchaseBodyTopText { get; private set; }
        public string PurchaseBodyDescriptionText { get; private set; }
        public string PurchaseBodyAdditionalDescriptionText { get; private set; }
        public string PayPalButtonText { get; private set; }
        public string PayWithCardButtonText { get; private set; }

        public GoldPackFormsTextProvider()
        {
            PurchaseHeader = Monetization.FVCInstallDravotoVideoConverterGoldPack;
            PurchaseBodyTopText = Monetization.FVCUpgradeToKingLevel;
            // The integer 80 is passed to string.Format for the resource's format placeholder. If
            // the resource has no placeholder the value is ignored, and a malformed one throws
            // FormatException.
            PurchaseBodyDescriptionText = string.Format(Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Monetization.PayPalButtonText;
            PayWithCardButtonText = Monetization.PayWithCardButtonText;
        }
    }
}
