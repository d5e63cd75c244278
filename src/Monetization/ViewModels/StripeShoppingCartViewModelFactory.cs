/*
 * Builds one checkout view model per payment. It holds the services received at construction and,
 * for each IPaymentInfo, asks the text-provider factory for texts matching that offer, passing the
 * shared GeoIpDataGetter.Instance alongside them.
 */
using Analytics;
using Common.Services;
using Common.Tools;
using Common.Tools.Utils;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Payments.Stripe;
using Monetization.Services.TextProviders.Stripe;

namespace Monetization.ViewModels
{
    public class StripeShoppingCartViewModelFactory : IStripeShoppingCartViewModelFactory
    {
        private readonly INavigator _navigator;
        private readonly IStripeCheckoutTextProviderFactory _stripeCheckoutTextProviderFactory;
        private readonly StripePayments _stripePayments;
        private readonly StripeLegalDocumentsOpener _stripeLegalDocumentsOpener;
        private readonly IAnalytics _analytics;
        private readonly IEmailValidator _emailValidator;

        public StripeShoppingCartViewModelFactory(
            INavigator navigator,
            IStripeCheckoutTextProviderFactory stripeCheckoutTextProviderFactory,
            StripePayments stripePayments,
            StripeLegalDocumentsOpener stripeLegalDocumentsOpener,
            IAnalytics analytics,
            IEmailValidator emailValidator)
        {
            _navigator = navigator;
            _stripeCheckoutTextProviderFactory = stripeCheckoutTextProviderFactory;
            _stripePayments = stripePayments;
            _stripeLegalDocumentsOpener = stripeLegalDocumentsOpener;
            _analytics = analytics;
            _emailValidator = emailValidator;
        }

        /// <summary>
        /// Each call returns a new instance with nothing cached, so every checkout starts in the
        /// Enter state with empty fields and its own event subscriptions.
        /// </summary>
        public IStripeShoppingCartViewModel CreateViewModel(IPaymentInfo paymentInfo)
        {
            return new StripeShoppingCartViewModel(
                _navigator,
                _stripeLegalDocumentsOpener,
                _stripePayments,
                _stripeCheckoutTextProviderFactory.GetTextProvider(paymentInfo.Offer),
                paymentInfo,
                GeoIpDataGetter.Instance,
                _analytics,
                _emailValidator);
        }
    }
}
