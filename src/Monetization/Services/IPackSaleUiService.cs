/*
 * Drives the pack sale views. InitializeViewModels receives the offer and enter-key handlers. The
 * Stripe cart, barrier and gift calls receive their view model and handler on each show, and the
 * view model again on close. Offer, discount offer, enter key and success dialog are shown without
 * arguments. ShowEnterKeyInstalled takes the key, and ExecuteInDisabledKeyEnterContext takes an
 * action to run.
 */
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services
{
    public interface IPackSaleUiService
    {
        void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler);
        void ShowStripeShoppingCart(IStripeShoppingCartViewModel stripeShoppingCartViewModel, IStripeShoppingCartHandler stripeShoppingCartHandler);
        void ShowBarrier(IBarrierViewModel barrierViewModel, IBarrierHandler handler);
        void ShowGift(IGiftViewModel giftViewModel, IGiftHandler handler);
        void ShowOffer();
        void ShowDiscountOffer();
        void ShowEnterKey();
        void ShowEnterKeyInstalled(string key);
        void ApplyKeyValidationResult(KeyValidationResult keyValidationResult);
        void CloseBarrier(IBarrierViewModel barrierViewModel);
        void CloseGift(IGiftViewModel giftViewModel);
        void ShowSuccessDialog();
        void CloseEnterKey();
        void ExecuteInDisabledKeyEnterContext(System.Action action);
        void CloseStripeShoppingCart(IStripeShoppingCartViewModel viewModel);
    }
}
