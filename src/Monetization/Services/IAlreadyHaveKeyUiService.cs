/*
 * Drives the standalone already-have-key view. InitializeViewModel supplies its text provider and
 * result handler, and the other members show the view, close it and update it with a
 * KeyValidationResult.
 */
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.Services.TextProviders;

namespace Monetization.Services
{
    public interface IAlreadyHaveKeyUiService
    {
        void InitializeViewModel(IAlreadyHaveKeyTextProvider textProvider, IAlreadyHaveKeyResultHandler resultHandler);
        void ShowEnterKey();
        void CloseEnterKey();
        void ApplyKeyValidationResult(KeyValidationResult keyValidationResult);
    }
}
