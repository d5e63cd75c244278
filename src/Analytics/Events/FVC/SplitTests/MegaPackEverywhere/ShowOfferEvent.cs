/*
 * Read-only event recording only the split test group given to it.
 */
using SplitTesting;

namespace Analytics.Events.FVC.SplitTests.MegaPackEverywhere
{
    public class ShowOfferEvent : IEvent
    {
        public ShowOfferEvent(SplitTestGroup group)
        {
            Group = group;
        }

        public SplitTestGroup Group { get; }
    }
}
