/*
 * Builds a cart view model from the given payment info.
 */
using Monetization.Payments;

namespace Monetization.ViewModels
{
    public interface IStripeShoppingCartViewModelFactory
    {
        IStripeShoppingCartViewModel CreateViewModel(IPaymentInfo paymentInfo);
    }
}
