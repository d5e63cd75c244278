/*
 * Immutable event for a pay click in the split test. It holds the pack name, pay system, payment
 * type and split test group exactly as passed, nulls included.
 */
using SplitTesting;

namespace Analytics.Events.FVD.AdvancedCrossSaleSplitTest
{
    public class AdvancedCrossSaleSplitTestFvdClickPayOnPaymentButtonEvent : IEvent
    {
        public AdvancedCrossSaleSplitTestFvdClickPayOnPaymentButtonEvent(string packName, string paySystem, string paymentType, SplitTestGroup splitTestGroup)
        {
            PackName = packName;
            PaySystem = paySystem;
            PaymentType = paymentType;
            SplitTestGroup = splitTestGroup;
        }

        public string PackName { get; }

        public string PaySystem { get; }

        public string PaymentType { get; }

        public SplitTestGroup SplitTestGroup { get; }
    }
}
