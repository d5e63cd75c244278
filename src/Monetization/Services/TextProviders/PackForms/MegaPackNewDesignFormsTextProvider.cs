/*
 * Supplies the mega pack new-design purchase form texts, all read from resources once when the
 * object is constructed and exposed through properties with private setters.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    using Monetization.Resources;

    public class MegaPackNewDesignFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; private set; }
        public string PurchaseBodyTopText { get; private set; }
        public string PurchaseBodyDescriptionText { get; private set; }
        public string PurchaseBodyAdditionalDescriptionText { get; private set; }
        public string PayPalButtonText { get; private set; }
        public string PayWithCardButtonText { get; private set; }

        public MegaPackNewDesignFormsTextProvider()
        {
            PurchaseHeader = Monetization.FVCMegaPackPurchaseHeader;
            // Unlike the everywhere variant, the top text has its own new-design key, and the
            // first description row is used as stored, without string.Format.
            PurchaseBodyTopText = Monetization.FVCMegaPackNewDesignPurchaseBodyTop;
            PurchaseBodyDescriptionText = Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText = Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Monetization.PayPalButtonText;
            PayWithCardButtonText = Monetization.PayWithCardButtonText;
        }
    }
}
