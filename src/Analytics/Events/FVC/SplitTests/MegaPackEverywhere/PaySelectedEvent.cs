/*
 * Immutable event pairing the split test group with a payment system string, both fixed at
 * construction.
 */
using SplitTesting;

namespace Analytics.Events.FVC.SplitTests.MegaPackEverywhere
{
    public class PaySelectedEvent : IEvent
    {
        public PaySelectedEvent(SplitTestGroup group, string paymentSystem)
        {
            Group = group;
            PaymentSystem = paymentSystem;
        }

        public SplitTestGroup Group { get; }

        public string PaymentSystem { get; }
    }
}
