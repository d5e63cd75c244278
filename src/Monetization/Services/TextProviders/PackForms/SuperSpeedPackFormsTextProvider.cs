/*
 * Supplies the super speed pack purchase form texts. All values are fixed in the constructor and
 * served through properties with private setters.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    using Monetization.Resources;

    public class SuperSpeedPackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; private set; }
        public string PurchaseBodyTopText { get; private set; }
        public string PurchaseBodyDescriptionText { get; private set; }
        public string PurchaseBodyAdditionalDescriptionText { get; private set; }
        public string PayPalButtonText { get; private set; }
        public string PayWithCardButtonText { get; private set; }

        public SuperSpeedPackFormsTextProvider()
        {
            // SuperSpeedPackInAppPaymentTextProvider.Title returns this same header key.
            PurchaseHeader = Monetization.FVCInstallDravotoVideoConverterSuperSpeedPack;
            PurchaseBodyTopText = Monetization.FVCSuperSpeedPack;
            // Formats the shared first-row resource with 80, as several other form providers do. A
            // missing placeholder ignores the value, and a malformed one throws FormatException.
            PurchaseBodyDescriptionText = string.Format(Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Monetization.PayPalButtonText;
            PayWithCardButtonText = Monetization.PayWithCardButtonText;
        }
    }
}
