/*
 * Drives the sale of the Infinite pack. The host's Start, StartWithoutBarrier and
 * ShowEnterKeyInstalled calls and the UI's Handle calls each fire a trigger on the injected state
 * machine. The machine raises events that the constructor wired to the private handlers. Those
 * handlers show or close views through the UI service, start a PayPal or FastSpring payment, send
 * analytics, or validate and activate a typed key. The only mutable state is the barrier-open
 * flag, which lets CloseBarrier ask the UI service to close the popup only while it is open. Key
 * reactivation is the one path that acts directly, without the machine.
 */
using System;
using Analytics;
using Analytics.Events.FAC;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.ReactivateKey;
using Monetization.ViewModels;

namespace Monetization.Wizards
{
    /// <summary>
    /// Sells the Infinite pack, usually after the audio length barrier. Each UI action is turned
    /// into a state machine trigger, and the machine's events call back into the private handlers
    /// below.
    /// </summary>
    public class InfinitePackSellingWizard : IInfinitePackSellingWizard, IPackSellingWizardSpy
    {
        private readonly IPack _pack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IInfinitePackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBarrierViewModel _barrierViewModel;
        /// <summary>
        /// The machine has no CurrentState to read, so the wizard remembers whether the barrier
        /// popup is open.
        /// </summary>
        private bool _isBarrierShown;
        /// <summary>
        /// One id per wizard instance, so the purchase form is counted once per session.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();

        public InfinitePackSellingWizard(IPack pack, ILicenseChecker licenseChecker, IInfinitePackStateMachine stateMachine,
            IPackSaleUiService packSaleUiService, IKeyActivationStatisticsSender keyActivationStatisticsSender, IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, IReactivateKeyService reactivateKeyService,
            IBarrierViewModel barrierViewModel)
        {
            _pack = pack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _barrierViewModel = barrierViewModel;

            _packSaleUiService.InitializeViewModels(this, this);
            // Each subscription maps one machine event to a private handler. None is ever removed,
            // so the machine keeps this wizard reachable for as long as the machine itself lives.
            _stateMachine.BarrierShow += ShowBarrier;
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // A lambda is used instead of subscribing the event directly. It reads the wizard's
            // Completed field at the moment the machine completes, so subscribers added after
            // construction are still called.
            _stateMachine.Completed += () => Completed?.Invoke();
        }

        /// <summary>
        /// Raised only when the machine raises its own Completed. HandleReactivateKeyLink finishes
        /// without raising it.
        /// </summary>
        public event Action Completed;

        /// <summary>
        /// The UI service must also implement IPackSaleUiServiceSpy, or this getter throws
        /// InvalidCastException.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy)_packSaleUiService;

        /// <summary>
        /// Opens with the barrier popup. Whether the pack is installed is not checked here; the
        /// host calls ShowEnterKeyInstalled for that.
        /// </summary>
        public void Start()
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.BarrierShow);
        }

        public void StartWithoutBarrier()
        {
            // Skips the barrier, so _isBarrierShown stays false and later CloseBarrier calls from
            // HandleClose or HandleAccept do nothing.
            _stateMachine.Fire(InfinitePackStateMachineTrigger.OfferShow);
        }

        public void ShowEnterKeyInstalled()
        {
            // The key comes from the pack's current license and travels as the trigger argument.
            // EnterKeyInstalled later receives a key in KeyChangedEventArgs and passes it to the
            // UI service.
            _stateMachine.Fire(InfinitePackStateMachineTrigger.EnterKeyInstalledShow, _pack.GetLicense().Key);
        }

        /// <summary>
        /// Serves the container, the key page and the barrier.
        /// </summary>
        public void HandleClose()
        {
            // The barrier is closed before the trigger is fired. Because CloseBarrier does nothing
            // when the flag is false, the same method can close the offer or the key page without
            // touching the popup.
            CloseBarrier();
            _stateMachine.Fire(InfinitePackStateMachineTrigger.CloseClicked);
        }

        /// <summary>
        /// The barrier popup is closed before the offer replaces it.
        /// </summary>
        public void HandleAccept()
        {
            CloseBarrier();
            _stateMachine.Fire(InfinitePackStateMachineTrigger.OfferShow);
        }

        public void HandleShown()
        {
            // Only an analytics event is sent here; the machine is not told that the barrier
            // appeared.
            _analytics.HandleEvent(new InfinitePackShowBarrierEvent());
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            // The chosen offer rides on the trigger; UrlPayPalOpening reads it back as
            // OfferAcceptedEventArgs.Offer to build the payment.
            _stateMachine.Fire(InfinitePackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            // Fired on every key change. The validation itself runs in KeyEnterTyping.
            _stateMachine.Fire(InfinitePackStateMachineTrigger.EnterKeyKeyChanged, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            // No check is made here before the trigger. KeyEnterAccept activates whatever key it
            // is handed.
            _stateMachine.Fire(InfinitePackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// This goes around the state machine. On success the pack is activated and the key dialog
        /// is closed, but no success dialog is shown. A failed reactivation changes nothing.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _pack.Activate(key);
                // The null-conditional call lets the statistics sender be absent; the pack is
                // still activated without it.
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            // Any call throws, so the free-key link must not be routed to this wizard.
            throw new NotSupportedException();
        }

        private void ShowBarrier(object sender, EventArgs e)
        {
            // The flag is set each time the machine shows the barrier, so the next CloseBarrier
            // closes it exactly once.
            _isBarrierShown = true;
            _packSaleUiService.ShowBarrier(_barrierViewModel, this);
        }

        private void CloseBarrier()
        {
            if (_isBarrierShown)
            {
                _isBarrierShown = false;
                _packSaleUiService.CloseBarrier(_barrierViewModel);
            }
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            // Every offer show sends an event, and all of them carry this instance's id. A wizard
            // made by another CreateInstance call gets a new id.
            _analytics.HandleEvent(new InfinitePackPurchaseFormShowEvent(_wizardSessionId));
            _packSaleUiService.ShowOffer();
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _packSaleUiService.ShowEnterKey();
        }

        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // A new Guid is made per click, so two PayPal clicks on the same offer produce two
            // distinct PaymentInfo values.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            // Offer types other than OneYear and Unlimited get no click event.
            switch (offerAcceptedEventArgs.Offer.Type)
            {
                case OfferType.OneYear:
                    _analytics.HandleEvent(new InfinitePackPayPalOneYearClickEvent("pay_selected_one_year"));
                    break;
                case OfferType.Unlimited:
                    _analytics.HandleEvent(new InfinitePackPayPalUnlimitedClickEvent("pay_selected_unlimited"));
                    break;
            }

            // Fired only after Pay and the analytics step return. If Pay throws, UrlOpened is
            // never fired and the machine stays where it was.
            _stateMachine.Fire(InfinitePackStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _fastSpringPaymentSystem.Pay(paymentInfo);

            // The same rule as for PayPal applies: only OneYear and Unlimited send a click event.
            // The FastSpring events take no label argument.
            switch (offerAcceptedEventArgs.Offer.Type)
            {
                case OfferType.OneYear:
                    _analytics.HandleEvent(new InfinitePackFastSpringOneYearClickEvent());
                    break;
                case OfferType.Unlimited:
                    _analytics.HandleEvent(new InfinitePackFastSpringUnlimitedClickEvent());
                    break;
            }

            _stateMachine.Fire(InfinitePackStateMachineTrigger.UrlOpened);
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            KeyValidationResult result = null;
            // result is assigned inside the closure and read after the call. This relies on
            // ExecuteInDisabledKeyEnterContext running the action before it returns.
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() => result = _licenseChecker.CheckKey(e.Key, true));
            // The reactivation service sees the validation result before the UI applies it, so
            // both act on the same check.
            _reactivateKeyService.HandleKeyValidationResult(result);
            _packSaleUiService.ApplyKeyValidationResult(result);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // The steps run in order: activate, send statistics, fire the success trigger, then
            // close the key page. If Activate throws, no success dialog is requested and the key
            // page stays open.
            _pack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(InfinitePackStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }
    }
}
