/*
 * Immutable event storing a product string exactly as the caller gives it.
 */
namespace Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents
{
    public class ClickBuyButtonEvent : IEvent
    {
        public ClickBuyButtonEvent(string product)
        {
            Product = product;
        }

        public string Product { get; }
    }
}
