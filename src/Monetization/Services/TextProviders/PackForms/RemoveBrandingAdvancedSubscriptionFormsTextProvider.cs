/*
 * Supplies the remove-branding purchase form texts for the advanced-subscription variant, where
 * the first description row is formatted with a number. All values are set once in the
 * constructor.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    using Monetization.Resources;

    public class RemoveBrandingAdvancedSubscriptionFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PayPalButtonText { get; private set; }
        public string PayWithCardButtonText { get; private set; }
        public string PurchaseHeader { get; private set; }
        public string PurchaseBodyTopText { get; private set; }
        public string PurchaseBodyDescriptionText { get; private set; }
        public string PurchaseBodyAdditionalDescriptionText { get; private set; }

        public RemoveBrandingAdvancedSubscriptionFormsTextProvider()
        {
            PurchaseHeader = Monetization.FVCInstallDravotoVideoConverterRemoveBrandingPack;
            PurchaseBodyTopText = Monetization.FVCRemoveBrandingPack;
            PurchaseBodyAdditionalDescriptionText = Monetization.ChooseSubscriptionPlanTextSecondRow;
            // 80 fills the format placeholder of the first-row resource. This formatting is what
            // separates this provider from RemoveBrandingPackFormsTextProvider, whose header and
            // top text use the same keys.
            PurchaseBodyDescriptionText = string.Format(Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Monetization.PayPalButtonText;
            PayWithCardButtonText = Monetization.PayWithCardButtonText;
        }
    }
}
