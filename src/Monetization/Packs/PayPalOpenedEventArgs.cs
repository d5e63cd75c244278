using System;
using Monetization.Payments;

namespace Monetization.Packs
{
    /// <summary>
    /// Carries the payment for which the PayPal tab was opened from the card cart.
    /// </summary>
    public class PayPalOpenedEventArgs : EventArgs
    {
        public PayPalOpenedEventArgs(IPaymentInfo paymentInfo)
        {
            PaymentInfo = paymentInfo;
        }

        public IPaymentInfo PaymentInfo { get; }
    }
}
