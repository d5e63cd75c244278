/*
 * Runs one selling session of a downloader pack by pairing a state machine with UI and payment
 * services. Public Handle methods turn window callbacks into triggers fired on the machine, and
 * the machine's events come back to the private handlers, which show windows, open PayPal or
 * FastSpring payment pages and send analytics. Control loops this way: a UI action fires a
 * trigger, the machine raises an event, and a handler may fire a further trigger such as UrlOpened
 * or SuccessDialogShow from inside that event. The constructor wires every subscription, so Start
 * and StartWithBarrier only need to fire a first trigger. The payment parameters builder carries
 * state across calls: showing the offer from a popup notification adds a source parameter, and
 * completion removes it.
 */
using System;
using System.Globalization;
using Analytics;
using Analytics.Events.FVD.PremiumPack;
using Common.Features;
using Common.Tools;
using Common.Tools.License;
using Monetization.Model;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.ReactivateKey;
using Monetization.ViewModels;

namespace Monetization.Wizards.Downloader
{
    /// <summary>
    /// Drives one buying session of a downloader premium pack. The state machine decides the next
    /// step and raises events, and this class answers them by updating the UI, opening payment
    /// pages and sending analytics. UI callbacks come back through the handler interfaces and
    /// become triggers.
    /// </summary>
    public class PremiumPackSellingWizard : IPremiumPackSellingWizard, IPackSellingWizardSpy
    {
        /// <summary>
        /// Name of the extra payment parameter that records where the purchase form was opened
        /// from; ShowOffer sets it and the Completed handler removes it.
        /// </summary>
        private const string FvdPremiumPackFromString = "fvd_premium_pack_from";

        private readonly IPack _pack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IPremiumPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        /// <summary>
        /// Two payment systems: the PayPal button pays through the first and the card button
        /// through the second, each with a fresh PaymentInfo per click.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        /// <summary>
        /// Checked in ShowDiscountOffer; when it does not apply, the discount step is skipped by
        /// treating it as a close.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        /// <summary>
        /// Obtained as soon as its popup is shown; IsObtained then chooses between GiftShow and
        /// GiftSkip when the offers end.
        /// </summary>
        private readonly IGift _gift;
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        private readonly IBarrierViewModel _barrierViewModel;
        private readonly IGiftViewModel _giftViewModel;
        /// <summary>
        /// Only its price is read here, for the discount analytics event; the offer actually paid
        /// arrives with each button click.
        /// </summary>
        private readonly IOffer _discountOffer;
        private readonly PackType _packType;
        private readonly FvdPremiumPackPurchaseFormSource _purchaseFormSource;

        public PremiumPackSellingWizard(IPack pack, ILicenseChecker licenseChecker, IPremiumPackStateMachine stateMachine,
            IPackSaleUiService packSaleUiService, IKeyActivationStatisticsSender keyActivationStatisticsSender, IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition, IGift gift, IPaymentParametersBuilder paymentParametersBuilder,
            IBarrierViewModel barrierViewModel, IGiftViewModel giftViewModel, IOffer discountOffer, PackType packType,
            FvdPremiumPackPurchaseFormSource purchaseFormSource)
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
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _gift = gift;
            _paymentParametersBuilder = paymentParametersBuilder;
            _barrierViewModel = barrierViewModel;
            _giftViewModel = giftViewModel;
            _discountOffer = discountOffer;
            _packType = packType;
            _purchaseFormSource = purchaseFormSource;

            // This wizard is passed for both handler parameters, so every window callback lands in
            // one of the Handle methods below.
            _packSaleUiService.InitializeViewModels(this, this);
            _stateMachine.BarrierShow += ShowBarrier;
            _stateMachine.GiftShow += ShowGift;
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // The parameter is removed before Completed is raised, so subscribers already see a
            // builder without it.
            _stateMachine.Completed += () =>
            {
                // The purchase source is only meant for payments started from this wizard.
                if (_paymentParametersBuilder.IsExistsAdditionalParameter(FvdPremiumPackFromString))
                {
                    _paymentParametersBuilder.RemoveAdditionalParameter(FvdPremiumPackFromString);
                }
                Completed?.Invoke();
            };
        }

        public event Action Completed;

        public PremiumPackSellingState State => _stateMachine.CurrentState;

        /// <summary>
        /// Throws InvalidCastException if the UI service does not also implement
        /// IPackSaleUiServiceSpy.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy)_packSaleUiService;

        /// <summary>
        /// An installed pack goes straight to the installed-key view with its current license key.
        /// Otherwise the offer is shown.
        /// </summary>
        public void Start()
        {
            if (_pack.IsInstalled)
            {
                // The key is passed as the trigger argument so the installed-key view can show it.
                _stateMachine.Fire(PremiumPackStateMachineTrigger.EnterKeyInstalledShow, _pack.GetLicense().Key);
            }
            else
            {
                _stateMachine.Fire(PremiumPackStateMachineTrigger.OfferShow);
            }
        }

        /// <summary>
        /// Same as Start, but the barrier popup comes before the offer.
        /// </summary>
        public void StartWithBarrier()
        {
            if (_pack.IsInstalled)
            {
                _stateMachine.Fire(PremiumPackStateMachineTrigger.EnterKeyInstalledShow, _pack.GetLicense().Key);
            }
            else
            {
                _stateMachine.Fire(PremiumPackStateMachineTrigger.BarrierShow);
            }
        }

        /// <summary>
        /// Serves the container, the key page and the barrier. When the close ends the offers, the
        /// gift popup follows only if the gift has not been obtained yet.
        /// </summary>
        public void HandleClose()
        {
            // Checked before CloseClicked is fired, since that trigger may move the machine out of
            // the Barrier state.
            if (_stateMachine.CurrentState == PremiumPackSellingState.Barrier)
            {
                _packSaleUiService.CloseBarrier(_barrierViewModel);
            }

            _stateMachine.Fire(PremiumPackStateMachineTrigger.CloseClicked);
            // GiftStateRouter is a decision state that waits for this code to pick the branch.
            // Example: the first close after the offers fires GiftShow; once the shown gift has
            // been obtained, a later close fires GiftSkip.
            if (_stateMachine.CurrentState == PremiumPackSellingState.GiftStateRouter)
            {
                _stateMachine.Fire(_gift.IsObtained ? PremiumPackStateMachineTrigger.GiftSkip : PremiumPackStateMachineTrigger.GiftShow);
            }
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        /// <summary>
        /// The chosen offer rides on the trigger and comes back in OfferAcceptedEventArgs for the
        /// payment step.
        /// </summary>
        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// If reactivation fails, nothing changes and the key view stays open. On success the pack
        /// is activated and the view closed, without the success step of the accept path.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _pack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Accepting the barrier fires the same trigger that Start fires without a barrier.
        /// </summary>
        public void HandleAccept()
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.OfferShow);
        }

        /// <summary>
        /// Nothing is recorded when the barrier appears.
        /// </summary>
        void IBarrierHandler.HandleShown()
        {
        }

        /// <summary>
        /// Seeing the gift popup is what grants the gift, so it is offered only once.
        /// </summary>
        void IGiftHandler.HandleShown()
        {
            _gift.Obtain();
        }

        /// <summary>
        /// The gift popup is closed first, then GiftWasShown lets the machine move on.
        /// </summary>
        public void HandleContinue()
        {
            _packSaleUiService.CloseGift(_giftViewModel);
            _stateMachine.Fire(PremiumPackStateMachineTrigger.GiftWasShown);
        }

        private void ShowBarrier(object sender, EventArgs e)
        {
            _packSaleUiService.ShowBarrier(_barrierViewModel, this);
        }

        private void ShowGift(object sender, EventArgs e)
        {
            _packSaleUiService.ShowGift(_giftViewModel, this);
        }

        private void ShowOffer(object sender, OfferShownEventArgs e)
        {
            // Accepting the barrier leaves its popup open; it gives way to the offer here.
            if (e.BarrierWasShow)
            {
                _packSaleUiService.CloseBarrier(_barrierViewModel);
            }

            // Only sessions opened from the popup notification tag their payments; the tag stays
            // until the Completed handler removes it.
            if (_purchaseFormSource == FvdPremiumPackPurchaseFormSource.FromPopupNotification)
            {
                _paymentParametersBuilder.SetAdditionalParameter(FvdPremiumPackFromString, "from_notification_popup");
            }

            // The remove-branding pack reports its own offer event; every other pack type reports
            // the common one.
            _analytics.HandleEvent(_packType == PackType.DravotoRemoveBrandingPack
                ? (IEvent)new FvdShowRemoveBrandingOfferEvent()
                : new FvdShowOfferEvent());
            _packSaleUiService.ShowOffer();
        }

        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            if (_giraffeDisplayCondition.IsApplicable())
            {
                // The invariant culture keeps the price format fixed, so analytics receive 9.99
                // rather than 9,99 under a comma-decimal locale.
                _analytics.HandleEvent(new FvdShowDiscountOfferEvent(_packType.ToString(), _discountOffer.Price.ToString(CultureInfo.InvariantCulture)));
                _packSaleUiService.ShowDiscountOffer();
            }
            else
            {
                // Calling HandleClose fires CloseClicked from inside the DiscountOfferShow event,
                // so the session moves on as if the user had closed the discount offer, gift
                // routing included.
                HandleClose();
            }
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _packSaleUiService.ShowEnterKey();
        }

        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // A new Guid per click gives each payment attempt its own id, even for a repeated
            // offer.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);
            SendPaymentButtonClickEvent(offerAcceptedEventArgs.Offer, "paypal");
            // Fired only after the payment request and the analytics event, which still need the
            // URL-opening state to tell the discount branch apart.
            _stateMachine.Fire(PremiumPackStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _fastSpringPaymentSystem.Pay(paymentInfo);
            SendPaymentButtonClickEvent(offerAcceptedEventArgs.Offer, "fastspring");
            _stateMachine.Fire(PremiumPackStateMachineTrigger.UrlOpened);
        }

        private void SendPaymentButtonClickEvent(IOffer offer, string paySystem)
        {
            // The machine is already in the URL state here, which tells the discount branch apart.
            if (_stateMachine.CurrentState == PremiumPackSellingState.OpenPayPalUrlFromDiscount
                || _stateMachine.CurrentState == PremiumPackSellingState.OpenFastSpringUrlFromDiscount)
            {
                _analytics.HandleEvent(new FvdClickDiscountPayOnPaymentButtonEvent(_packType.ToString(), paySystem));
            }
            else
            {
                // Outside the discount branch the event also carries the offer type, which the
                // discount event leaves out.
                _analytics.HandleEvent(new FvdClickPayOnPaymentButtonEvent(_packType.ToString(), paySystem, offer.Type.ToString()));
            }
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            KeyValidationResult result = null;
            // The result is captured by the closure and used on the next lines, so this relies on
            // the UI service running the action before it returns.
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() => result = _licenseChecker.CheckKey(e.Key, true));
            // The reactivation service gets the result before the key view shows it.
            _reactivateKeyService.HandleKeyValidationResult(result);
            _packSaleUiService.ApplyKeyValidationResult(result);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // The statistics sender is optional and skipped when null.
            _pack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            // SuccessDialogShow is fired before the key view is closed, so the success step starts
            // while the key window is still open.
            _stateMachine.Fire(PremiumPackStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            // Shows the key view in its installed form, with the key passed along from Start or
            // StartWithBarrier.
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }
    }
}
