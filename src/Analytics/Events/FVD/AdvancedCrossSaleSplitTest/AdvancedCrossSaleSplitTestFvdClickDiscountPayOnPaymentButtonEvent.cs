/*
 * Immutable event for a discount pay click in the split test. It stores the pack name, pay system
 * and split test group as given, without checks.
 */
using SplitTesting;

namespace Analytics.Events.FVD.AdvancedCrossSaleSplitTest
{
    public class AdvancedCrossSaleSplitTestFvdClickDiscountPayOnPaymentButtonEvent : IEvent
    {
        public AdvancedCrossSaleSplitTestFvdClickDiscountPayOnPaymentButtonEvent(string packName, string paySystem, SplitTestGroup splitTestGroup)
        {
            PackName = packName;
            PaySystem = paySystem;
            SplitTestGroup = splitTestGroup;
        }

        public string PackName { get; }

        public string PaySystem { get; }

        public SplitTestGroup SplitTestGroup { get; }
    }
}
