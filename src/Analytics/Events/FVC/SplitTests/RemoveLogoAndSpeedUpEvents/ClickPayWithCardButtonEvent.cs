/*
 * Records one product string, set once at construction and read-only afterwards.
 */
namespace Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents
{
    public class ClickPayWithCardButtonEvent : IEvent
    {
        public ClickPayWithCardButtonEvent(string product)
        {
            Product = product;
        }

        public string Product { get; }
    }
}
