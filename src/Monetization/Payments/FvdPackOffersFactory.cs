/*
 * Builds the three premium-pack offers in the currency read once at construction: two subscription
 * offers priced from the provider's short and long recurring prices, and a lifetime offer priced
 * from its unlimited price.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
    public class FvdPackOffersFactory : IFvdPackOffersFactory
    {
        private readonly Currency _currency;

        public FvdPackOffersFactory(IOfferCurrencyProvider offerCurrencyProvider)
        {
            _currency = offerCurrencyProvider.GetCurrency();
        }

        public IEnumerable<IOffer> GetPremiumPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            // Unlike PackOffersFactory, the offer price is the recurring price itself, with no
            // initial, crossed-out or separate subscription price, and the slots are second, third
            // and first-box positions with no quick-buy slot.
            var premiumPackOffer0 = new SubscriptionOffer(
                subscriptionPricesProvider.GetShortPeriodPrice(),
                Products.DravotoVideoDownloaderPremiumPackForOneMonthSubscription,
                PackType.SDPremiumDownloader,
                OfferType.FirstBoxSecondPosition,
                _currency);

            var premiumPackOffer1 = new SubscriptionOffer(
                subscriptionPricesProvider.GetLongPeriodPrice(),
                Products.DravotoVideoDownloaderPremiumPackForSixMonthsSubscription,
                PackType.SDPremiumDownloader,
                OfferType.FirstBoxThirdPosition,
                _currency);

            var premiumPackOffer2 = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.DravotoVideoDownloaderUnlimitedLifetime,
                PackType.SDPremiumDownloader,
                OfferType.FirstBox,
                _currency);

            return new IOffer[] { premiumPackOffer0, premiumPackOffer1, premiumPackOffer2 };
        }
    }
}
