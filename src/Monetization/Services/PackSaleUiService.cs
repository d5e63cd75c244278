/*
 * Drives the pack-sale windows. It builds one container view model that holds the offer, discount
 * offer and enter-key pages, wires their events to the result handlers, and asks the navigator to
 * show or close windows. InitializeViewModels must run exactly once before any other public
 * method, because each of them goes through EnsureInitialized and throws otherwise. Barrier, gift
 * and Stripe cart view models come from the caller and are navigated to as separate windows. The
 * three container pages are swapped inside a single container window, whose open state is tracked
 * in _containerViewVisible.
 */
using System;
using Common.Services;
using Common.DravotoDialogs;
using Common.Tools;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services
{
    public class PackSaleUiService : IPackSaleUiService, IPackSaleUiServiceSpy
    {
        private readonly IPackViewModelsFactory _packViewModelsFactory;
        private readonly INavigator _navigator;
        private readonly INotifyDialogShower _notifyDialogShower;
        /// <summary>
        /// Set when the container is navigated to. It is cleared by CloseEnterKey or by the
        /// container's CloseClicked, so the next page request navigates again.
        /// </summary>
        private bool _containerViewVisible;
        /// <summary>
        /// Guards the one-time call to InitializeViewModels.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Stays null until InitializeViewModels runs. Its page properties can be reassigned later,
        /// as ShowEnterKeyInstalled does with EnterKeyViewModel.
        /// </summary>
        public IPackStateViewModel ContainerViewModel { get; private set; }

        public PackSaleUiService(IPackViewModelsFactory packViewModelsFactory, INavigator navigator, INotifyDialogShower notifyDialogShower)
        {
            _packViewModelsFactory = packViewModelsFactory;
            _navigator = navigator;
            _notifyDialogShower = notifyDialogShower;
        }

        public void InitializeViewModels(IOfferResultHandler offerHandler, IEnterKeyResultHandler enterKeyHandler)
        {
            // A second call would subscribe the handlers again and replace the view models, so it
            // is refused.
            if (_isInitialized)
            {
                throw new InvalidOperationException("Already initialized");
            }

            _isInitialized = true;

            // The container must exist first, because the three Initialize helpers assign its page
            // properties.
            ContainerViewModel = _packViewModelsFactory.CreatePackContainerViewModel();
            InitializeOfferViewModel(offerHandler);
            InitializeDiscountOfferViewModel(offerHandler);
            InitializeEnterKeyViewModel(enterKeyHandler);

            // Closing the container informs the offer handler first and then clears the visibility
            // flag, so a later page request reopens the window instead of assuming it is still
            // open.
            ContainerViewModel.CloseClicked += offerHandler.HandleClose;
            ContainerViewModel.CloseClicked += () => { _containerViewVisible = false; };
        }

        public void ShowBarrier(IBarrierViewModel barrierViewModel, IBarrierHandler handler)
        {
            EnsureInitialized();
            barrierViewModel.AcceptOfferPressed += handler.HandleAccept;
            barrierViewModel.ClosePressed += handler.HandleClose;
            // HandleShown fires only when the shown window is a barrier view model, not for any
            // other window the navigator reports while this call runs.
            Action<object> onWindowShown = viewModel =>
            {
                if (viewModel is IBarrierViewModel)
                {
                    handler.HandleShown();
                }
            };
            // The listener is attached only for the duration of NavigateTo and is removed in
            // finally even if navigation throws. As a result, HandleShown can fire only when
            // WindowShown is raised during this call.
            try
            {
                _navigator.WindowShown += onWindowShown;
                _navigator.NavigateTo(barrierViewModel);
            }
            finally 
            {
                _navigator.WindowShown -= onWindowShown;
            }
        }

        public void ShowGift(IGiftViewModel giftViewModel, IGiftHandler handler)
        {
            EnsureInitialized();
            giftViewModel.ContinuePressed += handler.HandleContinue;
            // Uses the same attach, navigate and detach pattern as ShowBarrier, but filters for
            // gift view models.
            Action<object> onWindowShown = viewModel =>
            {
                if (viewModel is IGiftViewModel)
                {
                    handler.HandleShown();
                }
            };
            try
            {
                _navigator.WindowShown += onWindowShown;
                _navigator.NavigateTo(giftViewModel);
            }
            finally
            {
                _navigator.WindowShown -= onWindowShown;
            }
        }

        public void ShowOffer()
        {
            EnsureInitialized();
            // SwitchTo changes the visible page inside the container. EnsureContainerViewVisible
            // then opens the container window only if it is not already open.
            ContainerViewModel.SwitchTo(ContainerViewModel.OfferViewModel);
            EnsureContainerViewVisible();
        }

        public void ShowStripeShoppingCart(IStripeShoppingCartViewModel stripeShoppingCartViewModel, IStripeShoppingCartHandler stripeShoppingCartHandler)
        {
            EnsureInitialized();
            // The event args are unpacked here, so each handler method receives only the payment
            // info or offer it needs. The cart is navigated to as its own window, not through the
            // container.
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

        public void ShowDiscountOffer()
        {
            EnsureInitialized();
            ContainerViewModel.SwitchTo(ContainerViewModel.DiscountOfferViewModel);
            EnsureContainerViewVisible();
        }

        public void ShowEnterKey()
        {
            EnsureInitialized();
            // A key left over from an earlier visit is cleared. IsVisible is set to true only
            // around that assignment and then set back to false.
            if (!string.IsNullOrEmpty(ContainerViewModel.EnterKeyViewModel.Key))
            {
                ContainerViewModel.EnterKeyViewModel.IsVisible = true;
                ContainerViewModel.EnterKeyViewModel.Key = string.Empty;
                ContainerViewModel.EnterKeyViewModel.IsVisible = false;
            }
            ContainerViewModel.SwitchTo(ContainerViewModel.EnterKeyViewModel);

            EnsureContainerViewVisible();
        }

        /// <summary>
        /// Navigates to the container at most once while the flag is set. For example, calling
        /// ShowOffer and then ShowEnterKey navigates on the first call, and the second call only
        /// switches pages.
        /// </summary>
        private void EnsureContainerViewVisible()
        {
            if (!_containerViewVisible)
            {
                _containerViewVisible = true;
                _navigator.NavigateTo(ContainerViewModel);
            }
        }

        public void ShowEnterKeyInstalled(string key)
        {
            EnsureInitialized();
            // A fresh enter-key view model replaces the one built during initialization. Its only
            // wiring is that Accept closes the container; the enter-key handler subscriptions made
            // at initialization stay on the old instance.
            ContainerViewModel.EnterKeyViewModel = _packViewModelsFactory.CreateEnterKeyViewModel();
            ContainerViewModel.EnterKeyViewModel.OnAcceptButtonClicked += s => CloseEnterKey();

            // The key is assigned inside try/finally, so IsVisible returns to false even if the
            // assignment throws.
            try
            {
                ContainerViewModel.EnterKeyViewModel.IsVisible = true;
                ContainerViewModel.EnterKeyViewModel.Key = key;
            }
            finally
            {
                ContainerViewModel.EnterKeyViewModel.IsVisible = false;
            }
            // The key field is locked, and a validation result is applied for the given key, with
            // the first constructor flag true and the other four false.
            ContainerViewModel.EnterKeyViewModel.IsEnterKeyFieldDisabled = true;
            ApplyKeyValidationResult(new KeyValidationResult(true, false, key, false, false, false));

            ContainerViewModel.SwitchTo(ContainerViewModel.EnterKeyViewModel);
            EnsureContainerViewVisible();
        }

        private void EnsureInitialized()
        {
            if (!_isInitialized)
            {
                throw new InvalidOperationException("Not initialized");
            }
        }

        /// <summary>
        /// Key is written only when it differs from the result's key, so an equal key is not
        /// reassigned; after that the result is stored. The current Key must be non-null, because
        /// Equals is called on it.
        /// </summary>
        public void ApplyKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            EnsureInitialized();
            IEnterKeyViewModel enterKeyViewModel = ContainerViewModel.EnterKeyViewModel;

            if (!enterKeyViewModel.Key.Equals(keyValidationResult.Key))
            {
                enterKeyViewModel.Key = keyValidationResult.Key;
            }
            enterKeyViewModel.KeyValidationResult = keyValidationResult;
        }

        private void SetUserInputState(bool isEnabled)
        {
            EnsureInitialized();
            // Acts on whichever enter-key view model is current at call time, including one
            // installed by ShowEnterKeyInstalled.
            ContainerViewModel.EnterKeyViewModel.AllowPressKey = isEnabled;
        }

        /// <summary>
        /// Disables key input for the duration of the action and restores it in finally, so input
        /// is re-enabled even when the action throws. It is always set back to true, whatever its
        /// earlier value was.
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

        public void CloseStripeShoppingCart(IStripeShoppingCartViewModel stripeShoppingCartViewModel)
        {
            EnsureInitialized();
            // Closes only the given instance. The container's visibility flag is not touched.
            _navigator.CloseByInstance(stripeShoppingCartViewModel);
        }

        public void CloseBarrier(IBarrierViewModel barrierViewModel)
        {
            EnsureInitialized();
            _navigator.CloseByInstance(barrierViewModel);
        }

        public void CloseGift(IGiftViewModel giftViewModel)
        {
            EnsureInitialized();
            _navigator.CloseByInstance(giftViewModel);
        }

        /// <summary>
        /// Closes the whole container, not just the enter-key page, and clears the flag so the next
        /// page request reopens it.
        /// </summary>
        public void CloseEnterKey()
        {
            EnsureInitialized();
            _navigator.CloseByInstance(ContainerViewModel);
            _containerViewVisible = false;
        }

        public void ShowSuccessDialog()
        {
            EnsureInitialized();
            _notifyDialogShower.Show();
        }

        /// <summary>
        /// The offer and discount offer pages subscribe the same three offer handler methods:
        /// PayPal, card and already-have-key.
        /// </summary>
        private void InitializeOfferViewModel(IOfferResultHandler offerHandler)
        {
            ContainerViewModel.OfferViewModel = _packViewModelsFactory.CreateOfferViewModel();
            ContainerViewModel.OfferViewModel.OnAlreadyHaveKeyButtonClicked += offerHandler.HandleAlreadyHaveKey;
            ContainerViewModel.OfferViewModel.OnPayPalButtonClicked += offerHandler.HandlePayWithPayPal;
            ContainerViewModel.OfferViewModel.OnPayWithCardButtonClicked += offerHandler.HandlePayWithCard;
        }

        private void InitializeDiscountOfferViewModel(IOfferResultHandler offerHandler)
        {
            ContainerViewModel.DiscountOfferViewModel = _packViewModelsFactory.CreateDiscountOfferViewModel();
            ContainerViewModel.DiscountOfferViewModel.OnPayPalButtonClicked += offerHandler.HandlePayWithPayPal;
            ContainerViewModel.DiscountOfferViewModel.OnPayWithCardButtonClicked += offerHandler.HandlePayWithCard;
            ContainerViewModel.DiscountOfferViewModel.OnAlreadyHaveKeyButtonClicked += offerHandler.HandleAlreadyHaveKey;
        }

        private void InitializeEnterKeyViewModel(IEnterKeyResultHandler enterKeyHandler)
        {
            ContainerViewModel.EnterKeyViewModel = _packViewModelsFactory.CreateEnterKeyViewModel();
            ContainerViewModel.EnterKeyViewModel.OnAcceptButtonClicked += enterKeyHandler.HandleEnteredKeyAccept;
            // Key edits reach the handler through PropertyChanged, filtered by the property name
            // "Key". This lambda and the ones below read ContainerViewModel.EnterKeyViewModel at
            // event time, so after that property is replaced they report the replacement's key.
            ContainerViewModel.EnterKeyViewModel.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Key")
                {
                    enterKeyHandler.HandleKeyChanged(ContainerViewModel.EnterKeyViewModel.Key);
                }
            };
            ContainerViewModel.EnterKeyViewModel.OnGetKeyLinkClicked += (sender, args) => enterKeyHandler.HandleGetKeyLink();
            ContainerViewModel.EnterKeyViewModel.OnReactivateKeyClicked += (sender, args) => enterKeyHandler.HandleReactivateKeyLink(ContainerViewModel.EnterKeyViewModel.Key);
            // The accept event and the enter-key button both end in HandleEnteredKeyAccept. The
            // button passes the current key read from the container.
            ContainerViewModel.EnterKeyViewModel.OnEnterKeyButtonClicked += (sender, args) => enterKeyHandler.HandleEnteredKeyAccept(ContainerViewModel.EnterKeyViewModel.Key);
            ContainerViewModel.EnterKeyViewModel.OnGetFreeKeyClicked += (sender, args) => enterKeyHandler.HandleGetFreeKeyLink(ContainerViewModel.EnterKeyViewModel.Key);
        }
    }
}
