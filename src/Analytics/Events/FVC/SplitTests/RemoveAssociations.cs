/*
 * Holds a single FirstStartEvent with the split test group; refer to it as
 * RemoveAssociations.FirstStartEvent.
 */
using SplitTesting;

namespace Analytics.Events.FVC.SplitTests
{
    public static class RemoveAssociations
    {
        public class FirstStartEvent : IEvent
        {
            public FirstStartEvent(SplitTestGroup group)
            {
                Group = group;
            }

            public SplitTestGroup Group { get; }
        }
    }
}
