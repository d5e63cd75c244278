/*
 * Immutable payment event carrying pack name, payment system and offer type; the constructor
 * stores each string unchanged, nulls included.
 */
namespace Analytics.Events.ShoppingCartEvents
{
    public class SuccessfulPayment : IEvent
    {
        public SuccessfulPayment(string packName, string paymentSystem, string offerType)
        {
            PackName = packName;
            PaymentSystem = paymentSystem;
            OfferType = offerType;
        }

        public string PackName { get; }

        public string PaymentSystem { get; }

        public string OfferType { get; }
    }
}
