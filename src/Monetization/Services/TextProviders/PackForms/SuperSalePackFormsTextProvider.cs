/*
 * Supplies the super sale pack purchase form texts, with only the header and button captions taken
 * from resources.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    using Monetization.Resources;

    public class SuperSalePackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public SuperSalePackFormsTextProvider()
        {
            PurchaseHeader = Monetization.FVCInstallDravotoVideoConverterSuperSalePack;
            // The three body texts are empty strings rather than null, so consumers can bind or
            // concatenate them without null checks and get no text.
            PurchaseBodyTopText = string.Empty;
            PurchaseBodyDescriptionText = string.Empty;
            PurchaseBodyAdditionalDescriptionText = string.Empty;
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
