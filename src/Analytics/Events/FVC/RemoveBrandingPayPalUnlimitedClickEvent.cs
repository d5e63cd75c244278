/*
 * Holds a single double price, set once in the constructor.
 */
namespace Analytics.Events.FVC
{
    public class RemoveBrandingPayPalUnlimitedClickEvent : IEvent
    {
        public RemoveBrandingPayPalUnlimitedClickEvent(double price)
        {
            Price = price;
        }

        public double Price { get; }
    }
}
