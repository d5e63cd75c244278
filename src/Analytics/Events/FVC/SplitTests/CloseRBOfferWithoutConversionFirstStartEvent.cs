/*
 * Immutable event recording the split test group passed in, and carrying no other data.
 */
using SplitTesting;

namespace Analytics.Events.FVC.SplitTests
{
    public class CloseRBOfferWithoutConversionFirstStartEvent : IEvent
    {
        public CloseRBOfferWithoutConversionFirstStartEvent(SplitTestGroup group)
        {
            Group = group;
        }

        public SplitTestGroup Group { get; }
    }
}
