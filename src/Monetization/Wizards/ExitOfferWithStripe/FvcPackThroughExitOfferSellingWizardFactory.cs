/*
 * Builds a new exit-offer selling wizard each time it is asked for one. The fixed services
 * received in the constructor are shared by every wizard it creates. Each call also makes a new
 * single-offer view-model factory, UI service and state machine, so two wizards never share state
 * or open windows. The application name is set to "FVC", which turns on the wizard's FVC-only
 * analytics.
 */
using System.Collections.Generic;
using Analytics;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.ExitOfferWithStripe;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;
using Monetization.Resources;
using Monetization.ViewModels;
using Monetization.Wizards.ExitOffer;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Wizards.ExitOfferWithStripe
{
	public class FvcPackThroughExitOfferSellingWizardFactory : IPackThroughExitOfferSellingWizardFactory
	{
		private readonly IPack _pack;
		private readonly IAnalytics _analytics;
		private readonly INavigator _navigator;
		private readonly IUnlimitedPriceProvider _exitOfferPriceProvider;
		private readonly IOfferCurrencyProvider _offerCurrencyProvider;
		private readonly IKeyValidationTextProvider _keyValidationTextProvider;
		private readonly ILicenseChecker _premiumPackLicenseChecker;
		private readonly INotifyDialogShower _dialogShower;
		private readonly IExecutor _executor;
		private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
		private readonly IPaymentSystem _payPalPaymentSystem;
		private readonly IReactivateKeyService _reactivateKeyService;
		private readonly IPackOffersFactory _packOffersFactory;
		private readonly IExitOfferEventsFactory _exitOfferEventsFactory;
		private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
		private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;

		public FvcPackThroughExitOfferSellingWizardFactory(
			IPack pack,
			IAnalytics analytics,
			INavigator navigator,
			IUnlimitedPriceProvider exitOfferPriceProvider,
			IOfferCurrencyProvider offerCurrencyProvider,
			IKeyValidationTextProvider keyValidationTextProvider,
			ILicenseChecker premiumPackLicenseChecker,
			INotifyDialogShower dialogShower,
			IExecutor executor,
			IKeyActivationStatisticsSender keyActivationStatisticsSender,
			IPaymentSystem payPalPaymentSystem,
			IReactivateKeyService reactivateKeyService,
			IPackOffersFactory packOffersFactory,
			IExitOfferEventsFactory exitOfferEventsFactory,
			IWebPaymentAnalyticsSender paymentAnalyticsSender,
			IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory
		)
		{
			_pack = pack;
			_analytics = analytics;
			_navigator = navigator;
			_exitOfferPriceProvider = exitOfferPriceProvider;
			_offerCurrencyProvider = offerCurrencyProvider;
			_keyValidationTextProvider = keyValidationTextProvider;
			_premiumPackLicenseChecker = premiumPackLicenseChecker;
			_dialogShower = dialogShower;
			_executor = executor;
			_keyActivationStatisticsSender = keyActivationStatisticsSender;
			_payPalPaymentSystem = payPalPaymentSystem;
			_reactivateKeyService = reactivateKeyService;
			_packOffersFactory = packOffersFactory;
			_exitOfferEventsFactory = exitOfferEventsFactory;
			_paymentAnalyticsSender = paymentAnalyticsSender;
			_stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
		}

		/// <summary>
		/// The currency is read on each call, so a wizard shows the currency that is current when
		/// it is created. The offer is built from the unlimited price provider given to the
		/// constructor.
		/// </summary>
		public IPackThroughExitOfferSellingWizard CreateInstance()
		{
			var currency = _offerCurrencyProvider.GetCurrency();
			var offer = _packOffersFactory.GetPackThroughExitOffer(_exitOfferPriceProvider);
			// The exit offer shows exactly one offer: the pack-through exit offer.
			var offers = new List<IOffer> { offer };

			var viewModelsFactory = new ExitOfferViewModelsFactory(
				_keyValidationTextProvider,
				new ExitOfferTextProvider(currency), offers,
				false
			);

			var packSaleUiService = new ExitOfferSaleUiService(viewModelsFactory, _navigator, _dialogShower);
			// Each wizard gets its own state machine, so every instance starts from the machine's
			// initial state.
			var stateMachine = new StripeExitOfferSaleStateMachine(_executor);
			// The wizard subscribes to the state machine and binds to the UI service in its
			// constructor, so the instance returned here is ready for Start.
			return new FvcPackThroughExitOfferSellingWizard(
				_pack,
				_analytics,
				_premiumPackLicenseChecker,
				stateMachine,
				packSaleUiService,
				_keyActivationStatisticsSender,
				_payPalPaymentSystem,
				_reactivateKeyService,
				_exitOfferEventsFactory,
				"FVC",
				_paymentAnalyticsSender,
				_stripeShoppingCartViewModelFactory
			);
		}
	}
}
