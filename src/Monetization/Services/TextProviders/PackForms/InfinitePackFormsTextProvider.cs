/*
 * Supplies the fixed texts for a purchase form and its two payment buttons, reading all six
 * strings from the Monetization resources once, when the object is built.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackForms
{
    public class InfinitePackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; }
        public string PurchaseBodyTopText { get; }
        public string PurchaseBodyDescriptionText { get; }
        public string PurchaseBodyAdditionalDescriptionText { get; }
        public string PayPalButtonText { get; }
        public string PayWithCardButtonText { get; }

        public InfinitePackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FACInfinitePackPurchaseHeader;
            PurchaseBodyTopText = Resources.Monetization.FACInfinitePackPurchaseBodyTop;
            // Both description rows come from the shared subscription-plan chooser texts rather
            // than from strings specific to this pack.
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.PayWithCardButtonText;
        }
    }
}
