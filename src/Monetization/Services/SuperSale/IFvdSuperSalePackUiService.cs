/*
 * Contract for the Fvd super-sale pack UI. It has the same offer and key-entry methods and
 * ExecuteInDisabledKeyEnterContext as the Fvc variant, but no Stripe shopping-cart methods.
 */
using Common.Tools;
using Monetization.ResultHandlers;
using System;

namespace Monetization.Services.SuperSale
{
    public interface IFvdSuperSalePackUiService
    {
        void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler);

        void ShowOffer();

        void ShowEnterKey();

        void ShowEnterKeyInstalled(string key);

        void ApplyKeyValidationResult(KeyValidationResult keyValidationResult);

        void ShowSuccessDialog();

        void CloseEnterKey();

        void ExecuteInDisabledKeyEnterContext(Action action);
    }
}
