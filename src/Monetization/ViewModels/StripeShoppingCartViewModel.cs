/*
 * Backs a card checkout dialog for one offer. The constructor fixes the price label, the renewal
 * footer and the tab visibility from the payment info. The Stripe pay commands then check the
 * entered card fields, send a customer record to the payment service, and move State through
 * Enter, Loading and then Success or Fail. Validity flags are reset to true before each check,
 * then set to false per field, either by the local empty-field check or by the error status the
 * payment returns. A success records the product in application settings and closes the dialog,
 * and that record makes later pay attempts close at once.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Analytics;
using Analytics.Events.FVC;
using Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents;
using Common.Commands;
using Common.Services;
using Common.Tools;
using Common.Tools.Utils;
using Monetization.Model;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Payments.Stripe;
using Monetization.Properties;
using Monetization.Resources;
using Monetization.Services.TextProviders.Stripe;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.ViewModels
{
    public class StripeShoppingCartViewModel : ViewModelBase, IStripeShoppingCartViewModel
    {
        /// <summary>
        /// Flat amount subtracted from exit-pack prices when the price label is built. It changes
        /// only the displayed label; Pay receives the unchanged offer object.
        /// </summary>
        private const int ExitOfferDiscountAmount = 10;

        private readonly INavigator _navigator;
        private readonly StripeLegalDocumentsOpener _legalDocumentsOpener;
        private readonly IStripePayments _stripePayments;
        private readonly IPaymentInfo _paymentInfo;
        private readonly GeoIpDataGetter _geoIpDataGetter;
        private readonly IAnalytics _analytics;
        private readonly IEmailValidator _emailValidator;

        private StripeShoppingCartState _state;
        /// <summary>
        /// Gate read by CanExecutePayWithStripeCommand for both pay commands. It is cleared while a
        /// payment attempt runs and set again when the attempt ends or the pre-check fails.
        /// </summary>
        private bool _canExecutePayWithStripeCommand = true;
        private ICommand _closeCommand;
        private ICommand _payWithStripeSyncCommand;
        private ICommand _payWithStripeCommand;
        private ICommand _payWithPayPalCommand;
        private ICommand _closePopupCommand;
        private ICommand _inputFieldGotFocusCommand;
        private ICommand _termsOfUseClickCommand;

        private string _month;
        private string _cardNumber;
        private string _year;
        private string _cvc;
        private string _email;
        private string _stripeErrorMessage;

        private bool _isCardNumberValid;
        private bool _isMonthValid;
        private bool _isYearValid;
        private bool _isCvcValid;
        private bool _isEmailValid;
        /// <summary>
        /// Set the first time the PayPal option is checked and never cleared, so PayPalTabClosed
        /// fires only after the tab has been opened at least once.
        /// </summary>
        private bool _payPalTabWasOpened;
        private bool _isTabsVisible = true;
        private bool _isSubscriptionInfoVisible;

        private string _price;

        private IStripeCheckoutTextProvider _textProvider;

        public StripeShoppingCartViewModel(
            INavigator navigator,
            StripeLegalDocumentsOpener legalDocumentsOpener,
            IStripePayments stripePayments,
            IStripeCheckoutTextProvider stripeCheckoutTextProvider,
            IPaymentInfo paymentInfo,
            GeoIpDataGetter geoIpDataGetter,
            IAnalytics analytics,
            IEmailValidator emailValidator)
        {
            _navigator = navigator;
            _legalDocumentsOpener = legalDocumentsOpener;
            _stripePayments = stripePayments;
            _paymentInfo = paymentInfo;
            _geoIpDataGetter = geoIpDataGetter;
            _analytics = analytics;
            _emailValidator = emailValidator;

            // Tabs are hidden only when all three conditions hold: the split test is registered,
            // this user is in its Enabled group, and the offer is a subscription. Any other case
            // keeps them visible.
            if (SplitTests.WasAdded<SubscriptionWithoutPayPalSplitTest>() &&
                SplitTests.GetSplitTestGroupFor<SubscriptionWithoutPayPalSplitTest>() == SubscriptionWithoutPayPalSplitTest.Groups.Enabled &&
                paymentInfo.Offer.Type.IsSubscription())
            {
                IsTabsVisible = false;
            }
            else
            {
                IsTabsVisible = true;
            }

            State = StripeShoppingCartState.Enter;
            TextProvider = stripeCheckoutTextProvider;
            Price = BuildPriceLabel(paymentInfo);
            IsSubscriptionInfoVisible = _paymentInfo.Offer.Type.IsSubscription();

            // Only subscription offers get renewal text; for other offers
            // SubscriptionRenewInformation stays null.
            if (paymentInfo.Offer is SubscriptionOffer subscriptionOffer)
            {
                var priceLabel = $"{subscriptionOffer.Currency.ToCurrencyCode()} {subscriptionOffer.RenewalPrice.ToString("0.00", CultureInfo.InvariantCulture)}";
                // The footer template's %price% and %date% placeholders are filled with the
                // renewal price (two decimals, invariant culture) and the computed renewal date
                // (short date form in the UI culture). A null footer leaves the result null
                // because of the null-conditional call.
                SubscriptionRenewInformation =
                    stripeCheckoutTextProvider.CheckoutFooter
                        ?.Replace("%price%", priceLabel)
                        .Replace("%date%", GetSubscriptionRenewDate(subscriptionOffer).ToString("d", CultureInfo.CurrentUICulture));
            }

            // Starts with every field marked valid, so nothing is highlighted before the first
            // attempt.
            RemoveInvalidFieldsHighlighting();
        }

        public event EventHandler<PayButtonClickedEventArgs> OnPayButtonClicked;
        public event EventHandler<PayWithPayPalButtonClickedEventArgs> OnPayWithPayPalButtonClicked;

        public event Action ClosePressed;
        public event Action CardPreCheckFail;
        public event EventHandler<SuccessfulPaymentEventArgs> PaymentProcessSuccessful;
        public event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
        public event Action PayPalTabClosed;
        public event Action PaymentProcessFail;

        /// <summary>
        /// Each command is created on first read and cached in its field, so bindings always get
        /// the same instance.
        /// </summary>
        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(ExecuteCloseCommand));
        public ICommand ClosePopupCommand => _closePopupCommand ?? (_closePopupCommand = new DelegateCommand(ClosePopupCommandExecute));

        /// <summary>
        /// Both pay commands share the same can-execute gate. This one awaits the payment; the sync
        /// variant below blocks on the result.
        /// </summary>
        public ICommand PayWithStripeCommand =>
            _payWithStripeCommand ?? (_payWithStripeCommand = new DelegateCommand(() =>
            {
                ExecutePayWithStripeCommand();
            }, CanExecutePayWithStripeCommand));

        public ICommand PayWithStripeSyncCommand =>
            _payWithStripeSyncCommand ?? (_payWithStripeSyncCommand = new DelegateCommand(() =>
            {
                ExecutePayWithStripeCommand(true);
            }, CanExecutePayWithStripeCommand));

        public ICommand PayWithPayPalCommand =>
            _payWithPayPalCommand ?? (_payWithPayPalCommand = new DelegateCommand(ExecutePayWithPayPalCommand));

        public ICommand InputFieldGotFocusCommand =>
            _inputFieldGotFocusCommand ?? (_inputFieldGotFocusCommand = new DelegateCommand(RemoveInvalidFieldsHighlighting));

        public ICommand TermsOfUseClickCommand =>
            _termsOfUseClickCommand ?? (_termsOfUseClickCommand = new DelegateCommand(_legalDocumentsOpener.OpenTermsOfUse));

        /// <summary>
        /// Relative image path chosen by pack. Packs not listed, such as Exit, fall back to the
        /// default image.
        /// </summary>
        public string PackImagePath
        {
            get
            {
                switch (_paymentInfo.Offer.Pack)
                {
                    case PackType.Gold:
                        return "../../Images/Offers/gold.png";
                    case PackType.SuperSpeed:
                        return "../../Images/Offers/superspeed.png";
                    case PackType.Mega:
                        return "../../Images/Offers/mega.png";
                    case PackType.Subtitles:
                        return "../../Images/Offers/subtitles.png";
                    case PackType.Web:
                        return "../../Images/Offers/web.png";
                    case PackType.SuperSale:
                        return "../../Images/Offers/supersale.png";
                    default:
                        return "../../Images/Offers/default.png";
                }
            }
        }

        public string CardNumber
        {
            get => _cardNumber;
            set
            {
                _cardNumber = value;
                OnPropertyChanged(nameof(CardNumber));
            }
        }

        public string Month
        {
            get => _month;
            set
            {
                _month = value;
                OnPropertyChanged(nameof(Month));
            }
        }

        public string Year
        {
            get => _year;
            set
            {
                _year = value;
                OnPropertyChanged(nameof(Year));
            }
        }

        public string CVC
        {
            get => _cvc;
            set
            {
                _cvc = value;
                OnPropertyChanged(nameof(CVC));
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                // Surrounding whitespace is trimmed before storing, so the email check and the
                // Customer record see the trimmed value; null stays null.
                _email = value?.Trim();
                OnPropertyChanged(nameof(Email));
            }
        }

        public bool IsCardNumberValid
        {
            get => _isCardNumberValid;
            set
            {
                _isCardNumberValid = value;
                OnPropertyChanged(nameof(IsCardNumberValid));
            }
        }

        public bool IsMonthValid
        {
            get => _isMonthValid;
            set
            {
                _isMonthValid = value;
                OnPropertyChanged(nameof(IsMonthValid));
            }
        }

        public bool IsYearValid
        {
            get => _isYearValid;
            set
            {
                _isYearValid = value;
                OnPropertyChanged(nameof(IsYearValid));
            }
        }

        public bool IsCvcValid
        {
            get => _isCvcValid;
            set
            {
                _isCvcValid = value;
                OnPropertyChanged(nameof(IsCvcValid));
            }
        }

        public bool IsEmailValid
        {
            get => _isEmailValid;
            set
            {
                _isEmailValid = value;
                OnPropertyChanged(nameof(IsEmailValid));
            }
        }

        public string Price
        {
            get => _price;
            set
            {
                _price = value;
                OnPropertyChanged(nameof(Price));
            }
        }

        public string SubscriptionRenewInformation { get; }

        public IStripeCheckoutTextProvider TextProvider
        {
            get => _textProvider;
            set
            {
                _textProvider = value;
                OnPropertyChanged();
            }
        }

        public string StripeErrorMessage
        {
            get => _stripeErrorMessage;
            set
            {
                // Equal values return early, so no change notification is raised; State below
                // follows the same rule.
                if (_stripeErrorMessage == value)
                    return;

                _stripeErrorMessage = value;
                OnPropertyChanged();
            }
        }

        public StripeShoppingCartState State
        {
            get => _state;
            set
            {
                if (_state == value)
                    return;

                _state = value;
                OnPropertyChanged(nameof(State));
            }
        }

        /// <summary>
        /// Write-only, bound to the PayPal tab toggle. Checking raises PayPalTabOpened with the
        /// payment info. Unchecking raises PayPalTabClosed only if the tab was opened before. The
        /// property notification is raised in every case.
        /// </summary>
        public bool PayPalPaymentOptionButtonChecked
        {
            set
            {
                if (value)
                {
                    _payPalTabWasOpened = true;
                    PayPalTabOpened?.Invoke(this, new PayPalOpenedEventArgs(_paymentInfo));
                }
                else if (_payPalTabWasOpened)
                {
                    PayPalTabClosed?.Invoke();
                }

                OnPropertyChanged(nameof(PayPalPaymentOptionButtonChecked));
            }
        }

        public bool IsTabsVisible
        {
            get => _isTabsVisible;
            set
            {
                _isTabsVisible = value;
                OnPropertyChanged(nameof(IsTabsVisible));
            }
        }

        public bool IsSubscriptionInfoVisible
        {
            get => _isSubscriptionInfoVisible;
            set
            {
                _isSubscriptionInfoVisible = value;
                OnPropertyChanged(nameof(IsSubscriptionInfoVisible));
            }
        }

        public string TermsOfUseButtonLabel => _paymentInfo.Offer.Type.IsSubscription()
            ? Resources.Monetization.StripeCheckoutSubscriptionTermsLabel
            : Resources.Monetization.StripeCheckoutTermsLabel;

        /// <summary>
        /// Example: an Exit pack priced 29.99 is shown as 19.99, formatted with two decimals and a
        /// dot separator and prefixed by the currency code and a space. Other packs show their
        /// price unchanged.
        /// </summary>
        private static string BuildPriceLabel(IPaymentInfo paymentInfo)
        {
            double offerPrice = paymentInfo.Offer.Price;

            if (IsExitOffer(paymentInfo))
                offerPrice = ApplyDiscountToExitOffer(paymentInfo);

            return $"{paymentInfo.Offer.Currency.ToCurrencyCode()} {offerPrice.ToString("0.00", CultureInfo.InvariantCulture)}";
        }

        private static bool IsExitOffer(IPaymentInfo paymentInfo)
                    => paymentInfo.Offer.Pack == PackType.Exit;

        private static double ApplyDiscountToExitOffer(IPaymentInfo paymentInfo)
                    => paymentInfo.Offer.Price - ExitOfferDiscountAmount;

        /// <summary>
        /// The renewal date counts forward from the current local time by the offer's period; for
        /// example, Monthly on the 15th gives the 15th of next month. An unlisted type yields the
        /// current time.
        /// </summary>
        private DateTime GetSubscriptionRenewDate(SubscriptionOffer subscriptionOffer)
        {
            switch (subscriptionOffer.Type)
            {
                case OfferType.Yearly:
                    return DateTime.Now.AddYears(1);
                case OfferType.Monthly:
                    return DateTime.Now.AddMonths(1);
                case OfferType.SixMonth:
                    return DateTime.Now.AddMonths(6);
                case OfferType.Weekly:
                    return DateTime.Now.AddDays(7);
                default:
                    return DateTime.Now;
            }
        }

        /// <summary>
        /// Raises ClosePressed before asking the navigator to close this instance. This is also the
        /// exit path after a successful payment or an already-owned offer, so listeners see
        /// ClosePressed in those cases too.
        /// </summary>
        private void ExecuteCloseCommand()
        {
            ClosePressed?.Invoke();
            _navigator.CloseByInstance(this);
        }

        /// <summary>
        /// Dismisses the result popup by returning to the Enter state; the entered card and email
        /// fields are kept.
        /// </summary>
        private void ClosePopupCommandExecute()
        {
            State = StripeShoppingCartState.Enter;
        }

        /// <summary>
        /// Because this is async void, the commands cannot await it; it reports its outcome only
        /// through State and the events. runSynchronously selects a blocking wait on Pay and skips
        /// the pause after success.
        /// </summary>
        private async void ExecutePayWithStripeCommand(bool runSynchronously = false)
        {
            // The click event is raised before any check, so it fires even when the offer is
            // already owned or the pre-check fails.
            OnPayButtonClicked?.Invoke(this, new PayButtonClickedEventArgs(_paymentInfo));

            // User already bought this offer, we don't want to make another transaction.
            if (Settings.Default.Offers.Contains(_paymentInfo.Offer.Product.ToString()))
            {
                ExecuteCloseCommand();
                return;
            }

            // Closes the gate before validation so a second click cannot start another attempt
            // while this one runs.
            _canExecutePayWithStripeCommand = false;

            // Earlier highlighting is cleared first, because the pre-check and
            // HighlightInvalidFields only ever set flags to false.
            RemoveInvalidFieldsHighlighting();
            if (!CardPreCheckPassed())
            {
                CardPreCheckFail?.Invoke();
                _canExecutePayWithStripeCommand = true;
                return;
            }

            // Loading is set only after the local pre-check passes, so empty-field failures stay
            // in the Enter state.
            State = StripeShoppingCartState.Loading;

            var cardInfo = new CardInfo
            {
                CVC = CVC,
                Month = Month,
                Year = Year,
                Number = CardNumber
            };

            // The customer record carries the card, the country from the geo-IP lookup, the
            // trimmed email, and the payment session id as ParamId.
            var customer = new Customer
            {
                Card = cardInfo,
                Country = _geoIpDataGetter.CurrentCountry,
                Email = Email,
                ParamId = _paymentInfo.PaymentSessionId.ToString()
            };

            // Analytics records the attempt with the product name before the payment call,
            // whatever the outcome.
            _analytics.HandleEvent(new StripeShoppingCartClickEvent(_paymentInfo.Offer.Product.ToString()));

            PaymentResult paymentResult;
            if (runSynchronously)
            {
                //this is used for debugging of stripe payment processor due to the fact that stack is empty while running async command
                var task = _stripePayments.Pay(_paymentInfo.Offer, customer);
                // Blocks the calling thread until Pay completes.
                paymentResult = task.Result;
            }
            else
            {
                paymentResult = await _stripePayments.Pay(_paymentInfo.Offer, customer);
            }

            if (paymentResult.Status == StripeOperationStatus.Success)
            {
                State = StripeShoppingCartState.Success;
                PaymentProcessSuccessful?.Invoke(this, new SuccessfulPaymentEventArgs(_paymentInfo));

                if (!runSynchronously)
                {
                    // Waits three seconds on a background task so the success state stays visible
                    // before the dialog closes, without blocking the calling thread during the
                    // wait.
                    await Task.Factory.StartNew(() => System.Threading.Thread.Sleep(3000));
                }

                // This stored product name is what the already-owned check at the start of this
                // method looks for.
                Settings.Default.Offers.Add(_paymentInfo.Offer.Product.ToString());
                ExecuteCloseCommand();
            }
            else
            {
                State = StripeShoppingCartState.Fail;
                // A field-specific status flags that one field; any other failure status flags
                // none.
                HighlightInvalidFields(paymentResult.Status);
                // Only a ReceiverMessage status shows the diagnostics text; every other failure
                // clears the message to null.
                StripeErrorMessage = paymentResult.Status == StripeOperationStatus.ReceiverMessage ? paymentResult.Diagnostics : null;
                PaymentProcessFail?.Invoke();
            }

            // Reopens the gate after both success and failure.
            _canExecutePayWithStripeCommand = true;
        }

        private bool CanExecutePayWithStripeCommand()
        {
            return _canExecutePayWithStripeCommand;
        }

        private void ExecutePayWithPayPalCommand()
        {
            OnPayWithPayPalButtonClicked?.Invoke(this, new PayWithPayPalButtonClickedEventArgs(_paymentInfo.Offer));
            _analytics.HandleEvent(
                new ClickBuyButtonEvent(_paymentInfo.Offer.Product.ToString()));
        }

        /// <summary>
        /// Every check runs even after one fails, so all empty fields and a bad email are flagged
        /// together. Each failing check writes false to both its flag and result, and passing
        /// checks leave the flags as they were reset. Example: an empty month and CVC with a valid
        /// email flags exactly those two and returns false.
        /// </summary>
        private bool CardPreCheckPassed()
        {
            var result = true;

            if (string.IsNullOrEmpty(CardNumber))
            {
                result = IsCardNumberValid = false;
            }

            if (string.IsNullOrEmpty(Month))
            {
                result = IsMonthValid = false;
            }

            if (string.IsNullOrEmpty(Year))
            {
                result = IsYearValid = false;
            }

            if (string.IsNullOrEmpty(CVC))
            {
                result = IsCvcValid = false;
            }

            if (!_emailValidator.IsEmailValid(Email))
            {
                result = IsEmailValid = false;
            }
            return result;
        }

        /// <summary>
        /// Maps a payment error status to the one field it names. The switch has no default, so
        /// other statuses change nothing.
        /// </summary>
        private void HighlightInvalidFields(StripeOperationStatus resultStatus)
        {
            switch (resultStatus)
            {
                case StripeOperationStatus.CardNumberError:
                    IsCardNumberValid = false;
                    break;

                case StripeOperationStatus.ExpireMonthError:
                    IsMonthValid = false;
                    break;

                case StripeOperationStatus.ExpireYearError:
                    IsYearValid = false;
                    break;

                case StripeOperationStatus.CvcError:
                    IsCvcValid = false;
                    break;
            }
        }

        /// <summary>
        /// Also bound to InputFieldGotFocusCommand, so focusing any field clears the highlighting
        /// on all fields, not only the focused one.
        /// </summary>
        private void RemoveInvalidFieldsHighlighting()
        {
            IsCardNumberValid = true;
            IsMonthValid = true;
            IsYearValid = true;
            IsCvcValid = true;
            IsEmailValid = true;
        }
    }
}
