/*
 * Runs the same super-sale pack flow as the cart-enabled service, but without a shopping cart. One
 * container holds an offer view model and an enter-key view model, created by the factory, wired
 * to the handlers passed to InitializeViewModels and opened through the navigator.
 * InitializeViewModels must be called first and only once, and the other public methods throw
 * InvalidOperationException until then. The _containerViewVisible flag makes repeated Show calls
 * navigate only once until the container is closed.
 */
using System;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Monetization.Model.FVC;
using Monetization.Packs;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    public class FvdSuperSalePackUiService : IFvdSuperSalePackUiService, ISuperSalePackUiServiceSpy
    {
        private readonly ISuperSalePackViewModelsFactory _superSalePackViewModelsFactory;
        private readonly INavigator _navigator;
        private readonly INotifyDialogShower _notifyDialogShower;

        private bool _containerViewVisible;
        private bool _isInitialized;

        public FvdSuperSalePackUiService(ISuperSalePackViewModelsFactory superSalePackViewModelsFactory, INavigator navigator, INotifyDialogShower notifyDialogShower)
        {
            _superSalePackViewModelsFactory = superSalePackViewModelsFactory;
            _navigator = navigator;
            _notifyDialogShower = notifyDialogShower;
        }

        public ISuperSalePackStateViewModel ContainerViewModel { get; private set; }
        /// <summary>
        /// Reading this property always throws NotSupportedException, since this service has no
        /// shopping cart.
        /// </summary>
        public IStripeShoppingCartViewModel StripeShoppingCartViewModel
        {
            get { throw new NotSupportedException(); }
        }

        public void InitializeViewModels(IOfferResultHandler offerHandler, IEnterKeyResultHandler enterKeyHandler)
        {
            if (_isInitialized)
                throw new InvalidOperationException("Already initialized");
            // The flag is set before any view model is built, so if the factory throws, the
            // service still counts as initialized and cannot be initialized again.
            _isInitialized = true;

            ContainerViewModel = _superSalePackViewModelsFactory.CreatePackContainerViewModel();

            InitializeOfferViewModel(offerHandler);
            InitializeEnterKeyViewModel(enterKeyHandler);

            // The handler runs before the flag is cleared, because delegates run in the order they
            // were added.
            ContainerViewModel.OnCloseClicked += offerHandler.HandleClose;
            ContainerViewModel.OnCloseClicked += () => _containerViewVisible = false;
        }

        public void ApplyKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            EnsureInitialized();

            var enterKeyViewModel = ContainerViewModel.EnterKeyViewModel;

            // Equals is called on the current Key, so it must not be null. The assignment is
            // skipped when the key is unchanged, so this method raises no Key change notification.
            if (!enterKeyViewModel.Key.Equals(keyValidationResult.Key))
                enterKeyViewModel.Key = keyValidationResult.Key;
            enterKeyViewModel.KeyValidationResult = keyValidationResult;
        }

        public void CloseEnterKey()
        {
            EnsureInitialized();

            // Closing resets the flag, so the next ShowOffer or ShowEnterKey navigates to the
            // container again.
            _navigator.CloseByInstance(ContainerViewModel);
            _containerViewVisible = false;
        }

        void SetUserInputState(bool isEnabled)
        {
            EnsureInitialized();

            ContainerViewModel.EnterKeyViewModel.AllowPressKey = isEnabled;
        }

        /// <summary>
        /// Runs action between disabling and re-enabling key presses. The finally block restores
        /// input even when action throws.
        /// </summary>
        public void ExecuteInDisabledKeyEnterContext(Action action)
        {
            SetUserInputState(false);
            try
            {
                action();
            }
            finally
            {
                SetUserInputState(true);
            }
        }

        public void ShowEnterKey()
        {
            EnsureInitialized();

            ContainerViewModel.SwitchTo(ContainerViewModel.EnterKeyViewModel);
            EnsureContainerViewVisible();
        }

        /// <summary>
        /// Replaces the enter-key view model with a fresh one whose accept button just closes the
        /// container, then fills it with key and locks the key field. It then applies a validation
        /// result built from key with fixed flags and shows the view. The enter-key handler events
        /// wired during initialization are not subscribed on this new instance.
        /// </summary>
        public void ShowEnterKeyInstalled(string key)
        {
            EnsureInitialized();

            ContainerViewModel.EnterKeyViewModel = _superSalePackViewModelsFactory.CreateEnterKeyViewModel();
            ContainerViewModel.EnterKeyViewModel.OnAcceptButtonClicked += s => CloseEnterKey();

            try
            {
                // IsVisible is true only while Key is assigned, and the finally block resets it to
                // false even on an exception.
                ContainerViewModel.EnterKeyViewModel.IsVisible = true;
                ContainerViewModel.EnterKeyViewModel.Key = key;
            }
            finally
            {
                ContainerViewModel.EnterKeyViewModel.IsVisible = false;
            }

            ContainerViewModel.EnterKeyViewModel.IsEnterKeyFieldDisabled = true;
            ApplyKeyValidationResult(new KeyValidationResult(true, false, key, false, false, false));

            ContainerViewModel.SwitchTo(ContainerViewModel.EnterKeyViewModel);
            EnsureContainerViewVisible();
        }

        public void ShowOffer()
        {
            EnsureInitialized();

            // Switching before EnsureContainerViewVisible means an already open container just
            // changes the child it displays.
            ContainerViewModel.SwitchTo(ContainerViewModel.OfferViewModel);
            EnsureContainerViewVisible();
        }

        public void ShowSuccessDialog()
        {
            EnsureInitialized();

            _notifyDialogShower.Show();
        }

        private void EnsureInitialized()
        {
            if (!_isInitialized)
                throw new InvalidOperationException("Not initialized");
        }

        private void InitializeOfferViewModel(IOfferResultHandler offerHandler)
        {
            ContainerViewModel.OfferViewModel = _superSalePackViewModelsFactory.CreateOfferViewModel();
            ContainerViewModel.OfferViewModel.OnAlreadyHaveKeyButtonClicked += offerHandler.HandleAlreadyHaveKey;
            ContainerViewModel.OfferViewModel.OnPayPalButtonClicked += offerHandler.HandlePayWithPayPal;
            ContainerViewModel.OfferViewModel.OnPayWithCardButtonClicked += offerHandler.HandlePayWithCard;
        }

        private void InitializeEnterKeyViewModel(IEnterKeyResultHandler enterKeyHandler)
        {
            // The event lambdas below resolve ContainerViewModel.EnterKeyViewModel when they fire,
            // so after ShowEnterKeyInstalled they use the replacement's Key.
            ContainerViewModel.EnterKeyViewModel = _superSalePackViewModelsFactory.CreateEnterKeyViewModel();
            ContainerViewModel.EnterKeyViewModel.OnAcceptButtonClicked += enterKeyHandler.HandleEnteredKeyAccept;
            ContainerViewModel.EnterKeyViewModel.PropertyChanged += (o, args) =>
            {
                if (args.PropertyName == "Key")
                    enterKeyHandler.HandleKeyChanged(ContainerViewModel.EnterKeyViewModel.Key);
            };

            ContainerViewModel.EnterKeyViewModel.OnGetKeyLinkClicked += (o, args) => enterKeyHandler.HandleGetKeyLink();
            ContainerViewModel.EnterKeyViewModel.OnReactivateKeyClicked += (o, args) => enterKeyHandler.HandleReactivateKeyLink(ContainerViewModel.EnterKeyViewModel.Key);
            ContainerViewModel.EnterKeyViewModel.OnEnterKeyButtonClicked += (o, args) => enterKeyHandler.HandleEnteredKeyAccept(ContainerViewModel.EnterKeyViewModel.Key);
            ContainerViewModel.EnterKeyViewModel.OnGetFreeKeyClicked += (o, args) => enterKeyHandler.HandleGetFreeKeyLink(ContainerViewModel.EnterKeyViewModel.Key);
        }

        private void EnsureContainerViewVisible()
        {
            if (_containerViewVisible)
                return;
            _containerViewVisible = true;
            _navigator.NavigateTo(ContainerViewModel);
        }
    }
}
