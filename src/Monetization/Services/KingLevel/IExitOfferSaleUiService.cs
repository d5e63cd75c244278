/*
 * Contract for the exit-offer UI. InitializeViewModels first wires in the offer and enter-key
 * result handlers. Callers then switch between the offer and key-entry views, push key validation
 * results, show success, and open or close a Stripe shopping cart.
 */
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services.KingLevel
{
    public interface IExitOfferSaleUiService
    {
        void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler);

        void ShowOffer();

        void ShowEnterKey();

        void ShowEnterKeyInstalled(string key);

        void ApplyKeyValidationResult(KeyValidationResult keyValidationResult);

        void ShowSuccessDialog();

        void CloseEnterKey();

        void ShowStripeShoppingCart(IStripeShoppingCartViewModel stripeShoppingCartViewModel, IStripeShoppingCartHandler stripeShoppingCartHandler);

        void CloseStripeShoppingCart(IStripeShoppingCartViewModel viewModel);
    }
}
