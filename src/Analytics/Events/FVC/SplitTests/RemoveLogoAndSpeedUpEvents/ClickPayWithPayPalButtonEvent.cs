/*
 * Immutable event holding a product string; it stores no split test group.
 */
namespace Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents
{
    public class ClickPayWithPayPalButtonEvent : IEvent
    {
        public ClickPayWithPayPalButtonEvent(string product)
        {
            Product = product;
        }

        public string Product { get; }
    }
}
