using System;
using Monetization.Payments;

namespace Monetization.Packs
{
    /// <summary>
    /// Carries the payment that went through in the card cart.
    /// </summary>
    public class SuccessfulPaymentEventArgs : EventArgs
    {
        public SuccessfulPaymentEventArgs(IPaymentInfo paymentInfo)
        {
            PaymentInfo = paymentInfo;
        }

        public IPaymentInfo PaymentInfo { get; }
    }
}
