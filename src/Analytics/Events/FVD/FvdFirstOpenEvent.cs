/*
 * Immutable first-open event carrying the split test group given at construction.
 */
using SplitTesting;

namespace Analytics.Events.FVD
{
    public class FvdFirstOpenEvent : IEvent
    {
        public FvdFirstOpenEvent(SplitTestGroup group)
        {
            Group = group;
        }

        public SplitTestGroup Group { get; }
    }
}
