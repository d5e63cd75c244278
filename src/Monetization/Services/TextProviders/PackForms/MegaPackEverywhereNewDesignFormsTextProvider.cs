/*
 * Supplies the mega pack purchase form texts for the everywhere variant. It pairs the mega pack
 * header with the same top text and formatted description row as GoldPackFormsTextProvider.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    using Monetization.Resources;

    public class MegaPackEverywhereNewDesignFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; private set; }
        public string PurchaseBodyTopText { get; private set; }
        public string PurchaseBodyDescriptionText { get; private set; }
        public string PurchaseBodyAdditionalDescriptionText { get; private set; }
        public string PayPalButtonText { get; private set; }
        public string PayWithCardButtonText { get; private set; }

        public MegaPackEverywhereNewDesignFormsTextProvider()
        {
            PurchaseHeader = Monetization.FVCMegaPackPurchaseHeader;
            PurchaseBodyTopText = Monetization.FVCUpgradeToKingLevel;
            // 80 fills the first-row resource's format placeholder. A resource without one ignores
            // it, and a malformed one makes string.Format throw.
            PurchaseBodyDescriptionText = string.Format(Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Monetization.PayPalButtonText;
            PayWithCardButtonText = Monetization.PayWithCardButtonText;
        }
    }
}
