using System;
using Monetization.Payments;

namespace Monetization.Packs
{
    /// <summary>
    /// Carries the payment whose pay button was clicked in the card cart.
    /// </summary>
    public class PayButtonClickedEventArgs : EventArgs
    {
        public PayButtonClickedEventArgs(IPaymentInfo paymentInfo)
        {
            PaymentInfo = paymentInfo;
        }

        public IPaymentInfo PaymentInfo { get; }
    }
}
