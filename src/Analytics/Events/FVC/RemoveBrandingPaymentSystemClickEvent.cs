/*
 * Immutable event recording three strings: the payment system, the offer type and the purchase
 * form source; each is stored exactly as given, null included.
 */
namespace Analytics.Events.FVC
{
    public class RemoveBrandingPaymentSystemClickEvent : IEvent
    {
        public RemoveBrandingPaymentSystemClickEvent(string paymentSystem, string offerType, string purchaseFormSource)
        {
            PaymentSystem = paymentSystem;
            OfferType = offerType;
            PurchaseFormSource = purchaseFormSource;
        }

        public string PaymentSystem { get; }

        public string OfferType { get; }

        public string PurchaseFormSource { get; }
    }
}
