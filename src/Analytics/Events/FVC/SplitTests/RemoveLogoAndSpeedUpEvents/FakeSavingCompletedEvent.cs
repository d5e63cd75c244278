/*
 * Immutable event that stores the split test group, unlike the data-free show and close
 * fake-saving events.
 */
using SplitTesting;

namespace Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents
{
    public class FakeSavingCompletedEvent : IEvent
    {
        public FakeSavingCompletedEvent(SplitTestGroup group)
        {
            Group = group;
        }

        public SplitTestGroup Group { get; }
    }
}
