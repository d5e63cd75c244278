/*
 * Immutable event storing a price as a double, with no currency field.
 */
namespace Analytics.Events.FVC
{
    public class RemoveBrandingFastSpringOneYearClickEvent : IEvent
    {
        public RemoveBrandingFastSpringOneYearClickEvent(double price)
        {
            Price = price;
        }

        public double Price { get; }
    }
}
