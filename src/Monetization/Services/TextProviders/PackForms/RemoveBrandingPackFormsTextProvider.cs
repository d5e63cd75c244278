/*
 * Supplies the remove-branding pack purchase form texts, reading every string from resources once
 * in the constructor and exposing them through read-only properties.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    using Monetization.Resources;

    public class RemoveBrandingPackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; private set; }
        public string PurchaseBodyTopText { get; private set; }
        public string PurchaseBodyDescriptionText { get; private set; }
        public string PurchaseBodyAdditionalDescriptionText { get; private set; }
        public string PayPalButtonText { get; private set; }
        public string PayWithCardButtonText { get; private set; }

        public RemoveBrandingPackFormsTextProvider()
        {
            PurchaseHeader = Monetization.FVCInstallDravotoVideoConverterRemoveBrandingPack;
            PurchaseBodyTopText = Monetization.FVCRemoveBrandingPack;
            // The first description row is taken as stored, with no string.Format, so any
            // placeholder in that resource reaches callers unfilled. The advanced-subscription
            // variant uses a different, formatted resource instead.
            PurchaseBodyDescriptionText = Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText = Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Monetization.PayPalButtonText;
            PayWithCardButtonText = Monetization.PayWithCardButtonText;
        }
    }
}
