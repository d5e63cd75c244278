/*
 * Keeps the price passed in as a double, without rounding or validation.
 */
namespace Analytics.Events.FVC
{
    public class RemoveBrandingFastSpringUnlimitedClickEvent : IEvent
    {
        public RemoveBrandingFastSpringUnlimitedClickEvent(double price)
        {
            Price = price;
        }

        public double Price { get; }
    }
}
