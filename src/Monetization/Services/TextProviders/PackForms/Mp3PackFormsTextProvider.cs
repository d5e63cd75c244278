/*
 * Supplies the mp3 pack purchase form texts. Every string is fixed in the constructor, and one
 * description row is built with string.Format.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    using Monetization.Resources;

    public class Mp3PackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; private set; }
        public string PurchaseBodyTopText { get; private set; }
        public string PurchaseBodyDescriptionText { get; private set; }
        public string PurchaseBodyAdditionalDescriptionText { get; private set; }
        public string PayPalButtonText { get; private set; }
        public string PayWithCardButtonText { get; private set; }

        public Mp3PackFormsTextProvider()
        {
            PurchaseHeader = Monetization.FVCInstallDravotoVideoConverterMp3Pack;
            PurchaseBodyTopText = Monetization.FVCMp3Pack;
            // Passes 80 to the same formatted first-row resource that several other form providers
            // use, so a change to that resource affects all of them.
            PurchaseBodyDescriptionText = string.Format(Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Monetization.PayPalButtonText;
            PayWithCardButtonText = Monetization.PayWithCardButtonText;
        }
    }
}
