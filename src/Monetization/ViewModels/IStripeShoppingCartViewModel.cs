/*
 * Stripe shopping cart view model. The view invokes commands to close the cart or a popup, pay by
 * card or PayPal, focus an input and open the terms of use. Listeners get pay clicks with event
 * args, plus events for card pre-check failure, payment success or failure, and the PayPal tab
 * opening or closing. PayPalPaymentOptionButtonChecked is write-only.
 */
using Monetization.Packs;
using System;
using System.Windows.Input;

namespace Monetization.ViewModels
{
    public interface IStripeShoppingCartViewModel
    {
        ICommand CloseCommand { get; }

        ICommand ClosePopupCommand { get; }

        ICommand PayWithStripeCommand { get; }

        ICommand PayWithPayPalCommand { get; }

        ICommand InputFieldGotFocusCommand { get; }

        ICommand TermsOfUseClickCommand { get; }

        bool PayPalPaymentOptionButtonChecked { set; }

        event EventHandler<PayButtonClickedEventArgs> OnPayButtonClicked;

        event EventHandler<PayWithPayPalButtonClickedEventArgs> OnPayWithPayPalButtonClicked;

        event Action ClosePressed;

        event Action CardPreCheckFail;

        event EventHandler<SuccessfulPaymentEventArgs> PaymentProcessSuccessful;

        event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;

        event Action PayPalTabClosed;

        event Action PaymentProcessFail;
    }
}
