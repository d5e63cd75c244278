/*
 * Immutable event holding the pack name and offer type strings as passed, unchecked.
 */
namespace Analytics.Events.ShoppingCartEvents
{
    public class PayPalOpened : IEvent
    {
        public PayPalOpened(string packName, string offerType)
        {
            PackName = packName;
            OfferType = offerType;
        }

        public string PackName { get; }

        public string OfferType { get; }
    }
}
