/*
 * Immutable discount pay click event holding the pack name and pay system strings as passed, nulls
 * included.
 */
namespace Analytics.Events.FVD.PremiumPack
{
    public class FvdClickDiscountPayOnPaymentButtonEvent : IEvent
    {
        public FvdClickDiscountPayOnPaymentButtonEvent(string packName, string paySystem)
        {
            PackName = packName;
            PaySystem = paySystem;
        }

        public string PackName { get; }

        public string PaySystem { get; }
    }
}
