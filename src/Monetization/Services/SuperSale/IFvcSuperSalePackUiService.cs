/*
 * Contract for the Fvc super-sale pack UI, with the same methods as the exit-offer UI service plus
 * ExecuteInDisabledKeyEnterContext. InitializeViewModels wires in the offer and enter-key result
 * handlers. The show, close and validation-result methods then drive the offer, key-entry and
 * Stripe cart views.
 */
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;
using System;

namespace Monetization.Services.SuperSale
{
    public interface IFvcSuperSalePackUiService
    {
        void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler);

        void ShowStripeShoppingCart(IStripeShoppingCartViewModel stripeShoppingCartViewModel, IStripeShoppingCartHandler stripeShoppingCartHandler);

        void CloseStripeShoppingCart(IStripeShoppingCartViewModel viewModel);

        void ShowOffer();

        void ShowEnterKey();

        void ShowEnterKeyInstalled(string key);

        void ApplyKeyValidationResult(KeyValidationResult keyValidationResult);

        void ShowSuccessDialog();

        void CloseEnterKey();

        void ExecuteInDisabledKeyEnterContext(Action action);
    }
}
