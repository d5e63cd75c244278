/*
 * Immutable pay click event with pack name, payment system and offer type, each stored as passed,
 * nulls included.
 */
namespace Analytics.Events.ShoppingCartEvents
{
    public class PayButtonClick : IEvent
    {
        public PayButtonClick(string packName, string paymentSystem, string offerType)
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
