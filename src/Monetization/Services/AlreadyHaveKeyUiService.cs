using System;
using Common.Services;
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.Services.TextProviders;
using Monetization.ViewModels;

namespace Monetization.Services
{
    /// <summary>
    /// Shows and closes the key entry window through the navigator. Every Show, Close and Apply
    /// member throws InvalidOperationException until InitializeViewModel has run.
    /// </summary>
    public class AlreadyHaveKeyUiService : IAlreadyHaveKeyUiService, IAlreadyHaveKeyUiServiceSpy
    {
        private readonly INavigator _navigator;

        public AlreadyHaveKeyUiService(INavigator navigator)
        {
            _navigator = navigator;
        }

        public IAlreadyHaveKeyViewModel AlreadyHaveKeyViewModel { get; private set; }

        /// <summary>
        /// May run once only; a second call throws.
        /// </summary>
        public void InitializeViewModel(IAlreadyHaveKeyTextProvider textProvider, IAlreadyHaveKeyResultHandler resultHandler)
        {
            if (AlreadyHaveKeyViewModel != null)
            {
                throw new InvalidOperationException("Already initialized");
            }

            AlreadyHaveKeyViewModel = new AlreadyHaveKeyViewModel(textProvider);
            AlreadyHaveKeyViewModel.OnKeyPropertyChanged += resultHandler.HandleKeyChanged;
            AlreadyHaveKeyViewModel.OnAcceptButtonClicked += resultHandler.HandleEnteredKeyAccept;
            AlreadyHaveKeyViewModel.OnReactivateLinkClicked += resultHandler.HandleReactivateKey;
            AlreadyHaveKeyViewModel.OnCancel += resultHandler.HandleCancel;
        }

        public void ShowEnterKey()
        {
            EnsureInitialized();
            _navigator.NavigateTo(AlreadyHaveKeyViewModel);
        }

        public void CloseEnterKey()
        {
            EnsureInitialized();
            _navigator.CloseByInstance(AlreadyHaveKeyViewModel);
        }

        /// <summary>
        /// Key is reassigned only when it differs, so a result for the key shown causes no second
        /// key change.
        /// </summary>
        public void ApplyKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            EnsureInitialized();

            if (AlreadyHaveKeyViewModel.Key != keyValidationResult.Key)
            {
                AlreadyHaveKeyViewModel.Key = keyValidationResult.Key;
            }

            AlreadyHaveKeyViewModel.KeyValidationResult = keyValidationResult;
        }

        private void EnsureInitialized()
        {
            if (AlreadyHaveKeyViewModel == null)
            {
                throw new InvalidOperationException("Not initialized");
            }
        }
    }
}
