/*
 * Immutable event that records a double price with no currency attached.
 */
namespace Analytics.Events.FVC
{
    public class RemoveBrandingPayPalOneYearClickEvent : IEvent
    {
        public RemoveBrandingPayPalOneYearClickEvent(double price)
        {
            Price = price;
        }

        public double Price { get; }
    }
}
