/*
 * Immutable event recording a boolean enabled state passed at construction, rather than a split
 * test group.
 */
namespace Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents
{
    public class ClickSpeedUpOfferEvent : IEvent
    {
        public ClickSpeedUpOfferEvent(bool removeLogoAndSpeedUpEnabled)
        {
            RemoveLogoAndSpeedUpEnabled = removeLogoAndSpeedUpEnabled;
        }

        public bool RemoveLogoAndSpeedUpEnabled { get; }
    }
}
