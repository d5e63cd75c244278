/*
 * Drives the super-sale pack UI: one container view model holds an offer view model and an
 * enter-key view model, and a shopping cart is shown separately. InitializeViewModels must run
 * once before any other public method; each of them calls EnsureInitialized, which throws
 * otherwise. The factory creates the view models, their events are forwarded to the offer,
 * enter-key and shopping-cart handlers passed in, and the navigator opens and closes the views.
 * _containerViewVisible keeps the container from being navigated to again while it is already
 * shown.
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
    public class FvcSuperSalePackUiService : IFvcSuperSalePackUiService, ISuperSalePackUiServiceSpy
    {
        private readonly ISuperSalePackViewModelsFactory _superSalePackViewModelsFactory;
        private readonly INavigator _navigator;
        private readonly INotifyDialogShower _notifyDialogShower;

        /// <summary>
        /// True while the container counts as open. It is set when the container is navigated to
        /// and cleared by a close click or by CloseEnterKey.
        /// </summary>
        private bool _containerViewVisible;
        private bool _isInitialized;

        public FvcSuperSalePackUiService(ISuperSalePackViewModelsFactory superSalePackViewModelsFactory, INavigator navigator, INotifyDialogShower notifyDialogShower)
        {
            _superSalePackViewModelsFactory = superSalePackViewModelsFactory;
            _navigator = navigator;
            _notifyDialogShower = notifyDialogShower;
        }

        public ISuperSalePackStateViewModel ContainerViewModel { get; private set; }
        public IStripeShoppingCartViewModel StripeShoppingCartViewModel { get; private set; }

        public void InitializeViewModels(IOfferResultHandler offerHandler, IEnterKeyResultHandler enterKeyHandler)
        {
            // A second call throws, so the handlers are never subscribed twice.
            if (_isInitialized)
                throw new InvalidOperationException("Already initialized");
            _isInitialized = true;

            ContainerViewModel = _superSalePackViewModelsFactory.CreatePackContainerViewModel();

            InitializeOfferViewModel(offerHandler);
            InitializeEnterKeyViewModel(enterKeyHandler);

            // Close handlers run in subscription order: the offer handler runs first, then the
            // visibility flag is cleared so that a later Show call navigates again.
            ContainerViewModel.OnCloseClicked += offerHandler.HandleClose;
            ContainerViewModel.OnCloseClicked += () => _containerViewVisible = false;
        }

        /// <summary>
        /// Every call subscribes the handler to the given cart's events again, so showing the same
        /// cart instance twice makes each event reach the handler twice. The property keeps the
        /// last cart shown, and CloseStripeShoppingCart only closes the view.
        /// </summary>
        public void ShowStripeShoppingCart(IStripeShoppingCartViewModel stripeShoppingCartViewModel, IStripeShoppingCartHandler stripeShoppingCartHandler)
        {
            EnsureInitialized();

            StripeShoppingCartViewModel = stripeShoppingCartViewModel;

            stripeShoppingCartViewModel.OnPayButtonClicked += (sender, args) => stripeShoppingCartHandler.HandlePayWithStripeButtonClicked(args.PaymentInfo);
            stripeShoppingCartViewModel.ClosePressed += stripeShoppingCartHandler.HandleClose;
            stripeShoppingCartViewModel.OnPayWithPayPalButtonClicked += (sender, args) => stripeShoppingCartHandler.HandlePayWithPayPalButtonClicked(args.Offer);
            stripeShoppingCartViewModel.PaymentProcessSuccessful += (sender, args) => stripeShoppingCartHandler.HandlePaymentProcessSuccessful(args.PaymentInfo);
            stripeShoppingCartViewModel.CardPreCheckFail += stripeShoppingCartHandler.HandleCardPreCheckFail;
            stripeShoppingCartViewModel.PaymentProcessFail += stripeShoppingCartHandler.HandlePaymentProcessFail;
            stripeShoppingCartViewModel.PayPalTabOpened += (sender, args) => stripeShoppingCartHandler.HandlePayPalTabOpened(args.PaymentInfo);
            stripeShoppingCartViewModel.PayPalTabClosed += stripeShoppingCartHandler.HandlePayPalTabClosed;

            _navigator.NavigateTo(stripeShoppingCartViewModel);
        }

        public void CloseStripeShoppingCart(IStripeShoppingCartViewModel stripeShoppingCartViewModel)
        {
            EnsureInitialized();

            _navigator.CloseByInstance(stripeShoppingCartViewModel);
        }

        public void ApplyKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            EnsureInitialized();

            var enterKeyViewModel = ContainerViewModel.EnterKeyViewModel;

            // Key must be non-null here, because Equals is called on it. An unchanged key is not
            // reassigned, so this method raises no Key change for it.
            if (!enterKeyViewModel.Key.Equals(keyValidationResult.Key))
                enterKeyViewModel.Key = keyValidationResult.Key;
            enterKeyViewModel.KeyValidationResult = keyValidationResult;
        }

        public void CloseEnterKey()
        {
            EnsureInitialized();

            _navigator.CloseByInstance(ContainerViewModel);
            _containerViewVisible = false;
        }

        void SetUserInputState(bool isEnabled)
        {
            EnsureInitialized();

            ContainerViewModel.EnterKeyViewModel.AllowPressKey = isEnabled;
        }

        /// <summary>
        /// AllowPressKey is false while action runs and is set back to true afterwards, even if
        /// action throws. Before initialization this throws before action runs.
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

            // The child is switched first, so the container already holds the enter-key view when
            // it is opened.
            ContainerViewModel.SwitchTo(ContainerViewModel.EnterKeyViewModel);
            EnsureContainerViewVisible();
        }

        public void ShowEnterKeyInstalled(string key)
        {
            EnsureInitialized();

            // A new enter-key view model replaces the one from initialization, and its only
            // subscriber closes the container on accept, so the enter-key handler gets no events
            // from it. The lambdas from InitializeEnterKeyViewModel stay on the old instance but
            // read this replacement's Key if they fire.
            ContainerViewModel.EnterKeyViewModel = _superSalePackViewModelsFactory.CreateEnterKeyViewModel();
            ContainerViewModel.EnterKeyViewModel.OnAcceptButtonClicked += s => CloseEnterKey();

            try
            {
                // The key is set while IsVisible is true, and IsVisible goes back to false even if
                // setting the key throws.
                ContainerViewModel.EnterKeyViewModel.IsVisible = true;
                ContainerViewModel.EnterKeyViewModel.Key = key;
            }
            finally
            {
                ContainerViewModel.EnterKeyViewModel.IsVisible = false;
            }

            ContainerViewModel.EnterKeyViewModel.IsEnterKeyFieldDisabled = true;
            // The key already equals the result's key, so only KeyValidationResult is assigned.
            ApplyKeyValidationResult(new KeyValidationResult(true, false, key, false, false, false));

            ContainerViewModel.SwitchTo(ContainerViewModel.EnterKeyViewModel);
            EnsureContainerViewVisible();
        }

        public void ShowOffer()
        {
            EnsureInitialized();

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
            ContainerViewModel.EnterKeyViewModel = _superSalePackViewModelsFactory.CreateEnterKeyViewModel();
            ContainerViewModel.EnterKeyViewModel.OnAcceptButtonClicked += enterKeyHandler.HandleEnteredKeyAccept;
            // Only changes to the Key property reach HandleKeyChanged, which receives the current
            // key value.
            ContainerViewModel.EnterKeyViewModel.PropertyChanged += (o, args) =>
            {
                if (args.PropertyName == "Key")
                    enterKeyHandler.HandleKeyChanged(ContainerViewModel.EnterKeyViewModel.Key);
            };

            ContainerViewModel.EnterKeyViewModel.OnGetKeyLinkClicked += (o, args) => enterKeyHandler.HandleGetKeyLink();
            // These lambdas look up ContainerViewModel.EnterKeyViewModel when the event fires
            // rather than holding the instance created above.
            ContainerViewModel.EnterKeyViewModel.OnReactivateKeyClicked += (o, args) => enterKeyHandler.HandleReactivateKeyLink(ContainerViewModel.EnterKeyViewModel.Key);
            ContainerViewModel.EnterKeyViewModel.OnEnterKeyButtonClicked += (o, args) => enterKeyHandler.HandleEnteredKeyAccept(ContainerViewModel.EnterKeyViewModel.Key);
            ContainerViewModel.EnterKeyViewModel.OnGetFreeKeyClicked += (o, args) => enterKeyHandler.HandleGetFreeKeyLink(ContainerViewModel.EnterKeyViewModel.Key);
        }

        private void EnsureContainerViewVisible()
        {
            // A Show call while the container is already open only switches its child, without
            // another NavigateTo.
            if (_containerViewVisible)
                return;
            _containerViewVisible = true;
            _navigator.NavigateTo(ContainerViewModel);
        }
    }
}
