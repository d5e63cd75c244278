/*
 * Immutable event for a shown discount offer; the price is kept as text, not as a number.
 */
namespace Analytics.Events.FVD.PremiumPack
{
    public class FvdShowDiscountOfferEvent : IEvent
    {
        public FvdShowDiscountOfferEvent(string packName, string price)
        {
            PackName = packName;
            Price = price;
        }

        public string PackName { get; }

        public string Price { get; }
    }
}
