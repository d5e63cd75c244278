using System;
using Monetization.Payments;

namespace Monetization.Packs
{
    /// <summary>
    /// Carries the offer to be paid with PayPal when that button is clicked in the card cart.
    /// </summary>
    public class PayWithPayPalButtonClickedEventArgs : EventArgs
    {
        public PayWithPayPalButtonClickedEventArgs(IOffer offer)
        {
            Offer = offer;
        }

        public IOffer Offer { get; }
    }
}
