/*
 * Immutable event for a shown offer in the split test, carrying the pack name and split test group
 * unchanged.
 */
using SplitTesting;

namespace Analytics.Events.FVD.AdvancedCrossSaleSplitTest
{
    public class AdvancedCrossSaleSplitTestFvdShowOfferEvent : IEvent
    {
        public AdvancedCrossSaleSplitTestFvdShowOfferEvent(string packName, SplitTestGroup splitTestGroup)
        {
            PackName = packName;
            SplitTestGroup = splitTestGroup;
        }

        public string PackName { get; }

        public SplitTestGroup SplitTestGroup { get; }
    }
}
