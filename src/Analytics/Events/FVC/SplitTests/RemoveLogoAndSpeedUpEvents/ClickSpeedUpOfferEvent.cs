namespace Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents
{
    public class ClickSpeedUpOfferEvent : IEvent
    {
        public ClickSpeedUpOfferEvent(bool removeLogaAndSpeedUpEnabled)
        {
            RemoveLogaAndSpeedUpEnabled = removeLogaAndSpeedUpEnabled;
        }

        public bool RemoveLogaAndSpeedUpEnabled { get; }
    }
}
