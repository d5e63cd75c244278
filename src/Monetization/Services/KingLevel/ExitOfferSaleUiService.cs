/*
 * Drives the exit offer window. It builds a container view model holding an offer pane and an
 * enter-key pane, wires their events to the result handlers, and switches, shows and closes the
 * container through the navigator. InitializeViewModels must run once before any other public
 * method, which otherwise throws. _containerViewVisible records whether the container has been
 * navigated to, so repeated Show calls navigate only once. The Stripe cart is navigated to as a
 * view of its own.
 */
namespace Monetization.Services.KingLevel
{
    using System;
    using System.Windows;
    using ViewModels;
    using Common.DravotoDialogs;
    using Common.Services;
    using Common.Tools;
    using Monetization.Packs;
    using Monetization.ResultHandlers;

    public class ExitOfferSaleUiService : IExitOfferSaleUiService, IExitOfferSaleUiServiceSpy
    {
        private readonly IExitOfferSaleViewModelsFactory _exitOfferPackViewModelsFactory;
        private readonly INavigator _navigator;
        private readonly INotifyDialogShower _notifyDialogShower;

        /// <summary>
        /// True after EnsureContainerViewVisible navigates to the container. It becomes false on
        /// CloseEnterKey, on the container's close click and on the offer pane's close button. It
        /// is the only guard against navigating twice.
        /// </summary>
        private bool _containerViewVisible;
        /// <summary>
        /// Set once by InitializeViewModels; every other public method checks it through
        /// EnsureInitialized.
        /// </summary>
        private bool _isInitialized;

        public ExitOfferSaleUiService(IExitOfferSaleViewModelsFactory exitOfferPackViewModelsFactory, INavigator navigator, INotifyDialogShower notifyDialogShower)
        {
            _exitOfferPackViewModelsFactory = exitOfferPackViewModelsFactory;
            _navigator = navigator;
            _notifyDialogShower = notifyDialogShower;
        }

        public IExitOfferStateViewModel ContainerViewModel { get; private set; }
        public IStripeShoppingCartViewModel StripeShoppingCartViewModel { get; private set; }

        public void InitializeViewModels(IOfferResultHandler offerHandler, IEnterKeyResultHandler enterKeyHandler)
        {
            // A second call throws, so view models are never rebuilt and handlers are never
            // subscribed twice.
            if (_isInitialized)
                throw new InvalidOperationException("Already initialized");

            _isInitialized = true;
            ContainerViewModel = _exitOfferPackViewModelsFactory.CreatePackContainerViewModel();

            // The container must exist first, because both helpers assign their pane into it and
            // subscribe through it.
            InitializeOfferViewModel(offerHandler);
            InitializeEnterKeyViewModel(enterKeyHandler);

            // The container's close runs offerHandler.HandleClose first and then clears the
            // visibility flag, in subscription order.
            ContainerViewModel.OnCloseClicked += offerHandler.HandleClose;
            ContainerViewModel.OnCloseClicked += () => _containerViewVisible = false; //Запоминаем состояние
        }

        public void ApplyKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            EnsureInitialized();

            var enterKeyViewModel = ContainerViewModel.EnterKeyViewModel;
            // Key must not be null here, because Equals is called on it. The shown key is brought
            // in line with the validated key before the result is attached, and the write is
            // skipped when they already match.
            if (!enterKeyViewModel.Key.Equals(keyValidationResult.Key))
                enterKeyViewModel.Key = keyValidationResult.Key;

            enterKeyViewModel.KeyValidationResult = keyValidationResult;
        }

        public void CloseEnterKey()
        {
            EnsureInitialized();
            // Clearing the flag lets the next Show call navigate to the container again.
            _navigator.CloseByInstance(ContainerViewModel);
            _containerViewVisible = false;
        }

        public void ShowEnterKey()
        {
            EnsureInitialized();
            // SwitchTo only changes the pane inside the container; navigation happens only if the
            // container is not already shown.
            ContainerViewModel.SwitchTo(ContainerViewModel.EnterKeyViewModel);
            EnsureContainerViewVisible();
        }

        public void ShowEnterKeyInstalled(string key)
        {
            EnsureInitialized();

            // This fresh view model replaces the one built at initialization, so the enter-key
            // handler's subscriptions stay on the old instance. Accepting on this one only closes
            // the window.
            ContainerViewModel.EnterKeyViewModel = _exitOfferPackViewModelsFactory.CreateEnterKeyViewModel();
            ContainerViewModel.EnterKeyViewModel.OnAcceptButtonClicked += s => CloseEnterKey();

            // The Key setter drops writes while the pane is hidden, so it is shown around the set.
            try
            {
                ContainerViewModel.EnterKeyViewModel.IsVisible = true;
                ContainerViewModel.EnterKeyViewModel.Key = key;
            }
            finally
            {
                // Runs even if the Key set throws, so the pane never stays visible from this step.
                ContainerViewModel.EnterKeyViewModel.IsVisible = false;
            }
            // The installed key is shown read-only.
            ContainerViewModel.EnterKeyViewModel.IsEnterKeyFieldDisabled = true;
            // Applies a result built here instead of asking a checker. Because Key was just set to
            // the same value, ApplyKeyValidationResult skips the Key write and only attaches the
            // result.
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
            // The dialog is independent of the container, so its visibility and flag are left
            // unchanged.
            _notifyDialogShower.Show();
        }

        private void EnsureInitialized()
        {
            if (!_isInitialized)
                throw new InvalidOperationException("Not initialized");
        }

        private void InitializeOfferViewModel(IOfferResultHandler offerHandler)
        {
            ContainerViewModel.OfferViewModel = _exitOfferPackViewModelsFactory.CreateOfferViewModel();

            // Only an ExitOfferViewModel gets a close-button handler here. Other offer view models
            // rely on the container's OnCloseClicked.
            if (ContainerViewModel.OfferViewModel is ExitOfferViewModel)
            {
                ((ExitOfferViewModel) ContainerViewModel.OfferViewModel).OnCloseButtonClicked += () =>
                {
                    // Unlike the container's close, this path does not call
                    // offerHandler.HandleClose.
                    _navigator.CloseByInstance(ContainerViewModel);
                    _containerViewVisible = false;
                };
            }

            ContainerViewModel.OfferViewModel.OnAlreadyHaveKeyButtonClicked += offerHandler.HandleAlreadyHaveKey;
            ContainerViewModel.OfferViewModel.OnPayPalButtonClicked += offerHandler.HandlePayWithPayPal;
            ContainerViewModel.OfferViewModel.OnPayWithCardButtonClicked += offerHandler.HandlePayWithCard;
        }

        private void InitializeEnterKeyViewModel(IEnterKeyResultHandler enterKeyHandler)
        {
            ContainerViewModel.EnterKeyViewModel = _exitOfferPackViewModelsFactory.CreateEnterKeyViewModel();
            ContainerViewModel.EnterKeyViewModel.OnAcceptButtonClicked += enterKeyHandler.HandleEnteredKeyAccept;
            // Key edits reach the handler through PropertyChanged, filtered by property name. The
            // value is read from ContainerViewModel.EnterKeyViewModel, not from the sender.
            ContainerViewModel.EnterKeyViewModel.PropertyChanged += (o, args) =>
            {
                if (args.PropertyName == "Key")
                    enterKeyHandler.HandleKeyChanged(ContainerViewModel.EnterKeyViewModel.Key);
            };
            ContainerViewModel.EnterKeyViewModel.OnGetKeyLinkClicked +=
                (o, args) => enterKeyHandler.HandleGetKeyLink();
            ContainerViewModel.EnterKeyViewModel.OnReactivateKeyClicked +=
                (o, args) => enterKeyHandler.HandleReactivateKeyLink(ContainerViewModel.EnterKeyViewModel.Key);
            // Both the accept button and the enter-key button end in HandleEnteredKeyAccept; this
            // one passes the current Key.
            ContainerViewModel.EnterKeyViewModel.OnEnterKeyButtonClicked += (o, args) =>
                enterKeyHandler.HandleEnteredKeyAccept(ContainerViewModel.EnterKeyViewModel.Key);
            ContainerViewModel.EnterKeyViewModel.OnGetFreeKeyClicked += (o, args) =>
                enterKeyHandler.HandleGetFreeKeyLink(ContainerViewModel.EnterKeyViewModel.Key);
        }

        private void EnsureContainerViewVisible()
        {
            // For example, ShowOffer followed by ShowEnterKey navigates once; the second call only
            // switches panes.
            if (!_containerViewVisible)
            {
                _containerViewVisible = true;
                _navigator.NavigateTo(ContainerViewModel);
            }
        }

        public void ShowStripeShoppingCart(IStripeShoppingCartViewModel stripeShoppingCartViewModel, IStripeShoppingCartHandler stripeShoppingCartHandler)
        {
            EnsureInitialized();

            // Only the last cart passed is kept. Handlers are added to whatever instance is
            // passed, so showing the same instance twice subscribes each handler twice.
            StripeShoppingCartViewModel = stripeShoppingCartViewModel;

            stripeShoppingCartViewModel.OnPayButtonClicked += (sender, args) =>
            {
                stripeShoppingCartHandler.HandlePayWithStripeButtonClicked(args.PaymentInfo);
            };

            stripeShoppingCartViewModel.ClosePressed += stripeShoppingCartHandler.HandleClose;

            stripeShoppingCartViewModel.OnPayWithPayPalButtonClicked += (sender, args) =>
            {
                stripeShoppingCartHandler.HandlePayWithPayPalButtonClicked(args.Offer);
            };

            stripeShoppingCartViewModel.PaymentProcessSuccessful += (sender, args) =>
            {
                stripeShoppingCartHandler.HandlePaymentProcessSuccessful(args.PaymentInfo);
            };

            stripeShoppingCartViewModel.CardPreCheckFail += stripeShoppingCartHandler.HandleCardPreCheckFail;
            stripeShoppingCartViewModel.PaymentProcessFail += stripeShoppingCartHandler.HandlePaymentProcessFail;

            stripeShoppingCartViewModel.PayPalTabOpened += (sender, args) =>
            {
                stripeShoppingCartHandler.HandlePayPalTabOpened(args.PaymentInfo);
            };

            stripeShoppingCartViewModel.PayPalTabClosed += stripeShoppingCartHandler.HandlePayPalTabClosed;

            // The cart opens as its own view, and the container's visibility flag is not touched.
            _navigator.NavigateTo(stripeShoppingCartViewModel);
        }

        public void CloseStripeShoppingCart(IStripeShoppingCartViewModel stripeShoppingCartViewModel)
        {
            EnsureInitialized();
            // Only the cart view is closed; the container and the StripeShoppingCartViewModel
            // property stay as they were.
            _navigator.CloseByInstance(stripeShoppingCartViewModel);
        }
    }
}
