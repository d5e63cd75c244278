/*
 * Registers the remove-branding pack with the shared premium pack-selling wizard setup and
 * supplies the two details specific to it. The constructor passes every dependency unchanged to
 * PremiumPackSellingWizardFactoryBase, together with PackType.DravotoRemoveBrandingPack, and then
 * sets the offer title. CreateDiscountOffer is the hook that builds the discount offer for this
 * pack.
 */
using Analytics;
using Common.Features;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Model;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Resources;

namespace Monetization.Wizards.Downloader
{
	public class FvdRemoveBrandingPackSellingWizardFactory : PremiumPackSellingWizardFactoryBase
	{
		public FvdRemoveBrandingPackSellingWizardFactory(
			IPack pack,
			INavigator navigator,
			IOfferCurrencyProvider offerCurrencyProvider,
			IKeyValidationTextProvider keyValidationTextProvider,
			ILicenseChecker packLicenseChecker,
			INotifyDialogShower dialogShower,
			IExecutor executor,
			IKeyActivationStatisticsSender keyActivationStatisticsSender,
			IPaymentSystem payPalPaymentSystem,
			IPaymentSystem fastSpringPaymentSystem,
			IPackFormsTextProvider packFormTextProvider,
			IPackFeaturesTextProvider packFeaturesTextProvider,
			IReactivateKeyService reactivateKeyService,
			IBusinessFeature giraffeDisplayCondition,
			IGift unlimitedDownloadsGift,
			IAnalytics analytics,
			IPaymentParametersBuilder paymentParametersBuilder,
			IFvdPackOffersFactory packOffersFactory,
			ISubscriptionPricesProvider subscriptionPricesProvider,
			IDiscountPriceProvider discountPriceProvider
		) : base(
			pack,
			navigator,
			offerCurrencyProvider,
			keyValidationTextProvider,
			packLicenseChecker,
			dialogShower,
			executor,
			keyActivationStatisticsSender,
			payPalPaymentSystem,
			fastSpringPaymentSystem,
			packFormTextProvider,
			packFeaturesTextProvider,
			reactivateKeyService,
			giraffeDisplayCondition,
			unlimitedDownloadsGift,
			analytics,
			paymentParametersBuilder,
			packOffersFactory,
			subscriptionPricesProvider,
			discountPriceProvider,
			PackType.DravotoRemoveBrandingPack
		)
		{
			// Runs after the base constructor has finished, so this value replaces any
			// GiraffeOfferTitle that the base set.
			GiraffeOfferTitle = Monetization.Resources.Monetization.CarambaForRemoveBrandingPack;
		}

		/// <summary>
		/// Uses the price and currency it is given without changes. For example, (4.99, USD) gives
		/// a Discount offer for Products.RemoveBrandingPack priced 4.99 USD. The pack type matches
		/// the one passed to the base constructor, so offers and wizard refer to the same pack.
		/// </summary>
		protected override IOffer CreateDiscountOffer(double discountPrice, Currency currency)
		{
			return new Offer(discountPrice, Products.RemoveBrandingPack, PackType.DravotoRemoveBrandingPack, OfferType.Discount, currency);
		}
	}
}
