/*
 * Immutable pay click event with pack name, pay system and payment type; the constructor stores
 * each string unchanged, nulls included.
 */
namespace Analytics.Events.FVD.PremiumPack
{
    public class FvdClickPayOnPaymentButtonEvent : IEvent
    {
        public FvdClickPayOnPaymentButtonEvent(string packName, string paySystem, string paymentType)
        {
            PackName = packName;
            PaySystem = paySystem;
            PaymentType = paymentType;
        }

        public string PackName { get; }

        public string PaySystem { get; }

        public string PaymentType { get; }
    }
}
