namespace Monetization.Payments
{
    /// <summary>
    /// Payment system is a common interface for all payment systems.
    /// </summary>
    public interface IPaymentSystem
    {
        /// <summary>
        /// Starts payment of the given offer through a concrete payment system.
        /// </summary>
        void Pay(IPaymentInfo paymentInfo);
    }
}
