/*
 * Builds the offer sets for each pack type and two single-offer promotions. Every pack method
 * follows one pattern: it casts the given prices provider to
 * ICrossedOutSubscriptionPricesProvider, then builds a short subscription offer, a long
 * subscription offer and a lifetime offer, and returns them in that order as an array of three.
 * Each subscription offer is priced at the provider's initial price, with the crossed-out price
 * and recurring subscription price passed alongside; the lifetime offer uses the unlimited price
 * and its crossed-out counterpart. The currency is read once, in the constructor, and shared by
 * every offer this instance creates.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Payments
{
    public class PackOffersFactory : IPackOffersFactory
    {
        /// <summary>
        /// Set only in the constructor; GetCurrency isn't called again, so every offer from this
        /// instance carries the same currency.
        /// </summary>
        private readonly Currency _currency;

        public PackOffersFactory(IOfferCurrencyProvider offerCurrencyProvider)
        {
            _currency = offerCurrencyProvider.GetCurrency();
        }

        public IEnumerable<IOffer> GetWebPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            // A provider that doesn't also implement ICrossedOutSubscriptionPricesProvider makes
            // this explicit cast throw InvalidCastException before any offer is built; every pack
            // method here has the same requirement.
            var crossedOutSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;

            // The quick-buy slot is priced at the initial short-period price, with the crossed-out
            // short price and the regular short-period price as the subscription price. When
            // PayPalLinkGenerator builds the link for VideoWeb1Week, it attaches its fixed
            // one-week subscription model (0.95 first, then 4.95), which doesn't read this
            // provider.
            var webPackOffer0 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.VideoWeb1Week,
                PackType.Web, 
                OfferType.QuickBuy, 
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(), 
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            // The second slot follows the same pattern with long-period prices;
            // PayPalLinkGenerator pairs VideoWebFreeSecondPosition with its fixed one-month model
            // (1.95 first, then 9.95), not with the long-period figures used here.
            var webPackOffer1 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                Products.VideoWebFreeSecondPosition, 
                PackType.Web, 
                OfferType.FirstBoxSecondPosition, 
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(), 
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            // The lifetime slot is a plain Offer, so it has no subscription price, and
            // PayPalLinkGenerator gives this product no advanced subscription model.
            var webPackOffer2 = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.DravotoVideoConverterWebPackLifetime, 
                PackType.Web, 
                OfferType.FirstBox, 
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] {webPackOffer0, webPackOffer1, webPackOffer2};
        }

        public IEnumerable<IOffer> GetGoldPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            // Same shape as GetWebPackOffers with the gold products; only the products and
            // PackType.Gold change while the price calls are identical, so both packs are priced
            // by whatever provider the caller passes.
            var crossedOutSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            var goldPackOffer0 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.VideoGold1Week,
                PackType.Gold,
                OfferType.QuickBuy,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var goldPackOffer1 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                Products.VideoGoldFreeSecondPosition,
                PackType.Gold,
                OfferType.FirstBoxSecondPosition,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            // The gold lifetime product maps to dravotovideoconvertergoldpackunlimited in
            // PayPalLinkGenerator and gets no advanced subscription model there.
            var goldPackOffer2 = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.DravotoVideoConverterGoldPackLifetime,
                PackType.Gold,
                OfferType.FirstBox,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] {goldPackOffer0, goldPackOffer1, goldPackOffer2};
        }

        public IEnumerable<IOffer> GetMegaPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            // Unlike the other packs, this mega set has no quick-buy slot: the short offer sits in
            // the second position and the long one in the third.
            var megaPackOffer0 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.VideoSuper1Month,
                PackType.Mega,
                OfferType.FirstBoxSecondPosition,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            // PayPalLinkGenerator gives VideoSuper1Month and VideoSuper6Months no advanced
            // subscription model and maps them to its -sb subscription identifiers, unlike the
            // -sub-promotion identifiers used for the quick-buy and second-position products of
            // the other packs.
            var megaPackOffer1 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                Products.VideoSuper6Months,
                PackType.Mega,
                OfferType.FirstBoxThirdPosition,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var megaPackOffer2 = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.DravotoVideoConverterMegaPackLifetime,
                PackType.Mega,
                OfferType.FirstBox,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] {megaPackOffer0, megaPackOffer1, megaPackOffer2};
        }

        /// <summary>
        /// Mega offers for the MegaPackEverywhereSplitTest layout. The lifetime slot uses
        /// DravotoMegaPackLifetime, which maps to a different identifier than the
        /// DravotoVideoConverterMegaPackLifetime used by GetMegaPackOffers.
        /// </summary>
        public IEnumerable<IOffer> GetMegaPackEverywhereOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            // Restores the quick-buy layout for mega products: VideoSuper1Week and
            // VideoSuperFreeSecondPosition are the mega products PayPalLinkGenerator pairs with
            // its fixed one-week and one-month subscription models.
            var crossedOutSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            var megaPackEverywhereOffer0 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.VideoSuper1Week,
                PackType.Mega,
                OfferType.QuickBuy,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var megaPackEverywhereOffer1 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                Products.VideoSuperFreeSecondPosition,
                PackType.Mega,
                OfferType.FirstBoxSecondPosition,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            // GetPackThroughExitOffer's mega branch uses the separate
            // DravotoMegaPackLifetimeExitOffer, which also has its own identifier in
            // PayPalLinkGenerator.
            var megaPackEverywhereOffer2 = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.DravotoMegaPackLifetime,
                PackType.Mega,
                OfferType.FirstBox,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] {megaPackEverywhereOffer0, megaPackEverywhereOffer1, megaPackEverywhereOffer2};
        }

        /// <summary>
        /// Same three-slot layout as the web pack. The long slot is VideoToMp3FreeSecondPosition
        /// and the lifetime slot is VideoToMp3DravotoForever.
        /// </summary>
        public IEnumerable<IOffer> GetMp3PackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            // ConversionToMp31Week is the quick-buy product here; in PayPalLinkGenerator it maps
            // to dravoto-mp3-1-week-sub-promotion and gets the fixed one-week model.
            var mp3PackOffer0 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.ConversionToMp31Week,
                PackType.Mp3,
                OfferType.QuickBuy,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var mp3PackOffer1 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                Products.VideoToMp3FreeSecondPosition,
                PackType.Mp3,
                OfferType.FirstBoxSecondPosition,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var mp3PackOffer2 = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.VideoToMp3DravotoForever,
                PackType.Mp3,
                OfferType.FirstBox,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] {mp3PackOffer0, mp3PackOffer1, mp3PackOffer2};
        }

        public IEnumerable<IOffer> GetSubtitlesPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            // VideoSubtitle1Week and VideoSubtitlesFreeSecondPosition take the quick-buy and
            // second slots, and the lifetime slot maps in PayPalLinkGenerator to
            // dravotovideoconvertersubtitlepackunlimited.
            var subtitlesPackOffer0 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.VideoSubtitle1Week,
                PackType.Subtitles,
                OfferType.QuickBuy,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var subtitlesPackOffer1 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                Products.VideoSubtitlesFreeSecondPosition,
                PackType.Subtitles,
                OfferType.FirstBoxSecondPosition,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var subtitlesPackOffer2 = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.DravotoVideoConverterSubtitlePackLifetime,
                PackType.Subtitles,
                OfferType.FirstBox,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] { subtitlesPackOffer0, subtitlesPackOffer1, subtitlesPackOffer2 };
        }

        public IEnumerable<IOffer> GetSuperSpeedPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            // SuperSpeed1Week and SuperSpeedFreeSecondPosition are the quick-buy and second
            // products; PayPalLinkGenerator gives them its fixed one-week and one-month models.
            var superSpeedPackOffer0 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.SuperSpeed1Week,
                PackType.SuperSpeed,
                OfferType.QuickBuy,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var superSpeedPackOffer1 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                Products.SuperSpeedFreeSecondPosition,
                PackType.SuperSpeed,
                OfferType.FirstBoxSecondPosition,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            // The lifetime slot uses ConversionHighDefinitionVideoForever, which
            // PayPalLinkGenerator maps to superspeedpackunlimited.
            var superSpeedPackOffer2 = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.ConversionHighDefinitionVideoForever,
                PackType.SuperSpeed,
                OfferType.FirstBox,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] {superSpeedPackOffer0, superSpeedPackOffer1, superSpeedPackOffer2};
        }

        public IEnumerable<IOffer> GetRemoveBrandingPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            // VideoRemoveBranding1Week and VideoRemoveFreeSecondPosition are also listed in
            // PayPalLinkGenerator's advanced-subscription switch, so their links carry the fixed
            // one-week and one-month models.
            var removeBrandingPackOffer0 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.VideoRemoveBranding1Week,
                PackType.RemoveBranding,
                OfferType.QuickBuy,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var removeBrandingPackOffer1 = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                Products.VideoRemoveFreeSecondPosition,
                PackType.RemoveBranding,
                OfferType.FirstBoxSecondPosition,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            // This lifetime product shares its PayPalLinkGenerator identifier,
            // dravotogoldpackunlimiteda, with FvdPackRemoveBrandingLifetime.
            var removeBrandingPackOffer2 = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.DravotoVideoConverterRemovalBrandingPackLifetime,
                PackType.RemoveBranding,
                OfferType.FirstBox,
                _currency,
                crossedOutPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] { removeBrandingPackOffer0, removeBrandingPackOffer1, removeBrandingPackOffer2 };
        }

        /// <summary>
        /// Returns a single lifetime exit offer priced from exitOfferPriceProvider, with no
        /// crossed-out price. The split-test group is read only when WasAdded is true; otherwise,
        /// or for any group other than Enabled, the gold exit product is returned.
        /// </summary>
        public IOffer GetPackThroughExitOffer(IUnlimitedPriceProvider exitOfferPriceProvider)
        {
            if (SplitTests.WasAdded<MegaPackEverywhereSplitTest>() &&
                SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>() ==
                MegaPackEverywhereSplitTest.Groups.Enabled)
            {
                return new Offer(exitOfferPriceProvider.GetUnlimitedPrice(), Products.DravotoMegaPackLifetimeExitOffer,
                    PackType.Mega, OfferType.FirstBox, _currency);
            }

            // Fallback when the test wasn't added or its group isn't Enabled; the offer is typed
            // PackType.Basic, and PayPalLinkGenerator maps this product to
            // dravoto-gold-pack-exit-offer.
            return new Offer(exitOfferPriceProvider.GetUnlimitedPrice(), Products.DravotoGoldPackExitOffer, 
                PackType.Basic, OfferType.FirstBox, _currency);
        }

        public IOffer GetSuperSalePackOffer(IUnlimitedPriceProvider superSalePriceProvider)
        {
            // Always the same sale product with PackType.SaleGold, priced from the given provider
            // and independent of any split test; PayPalLinkGenerator maps it to dravotosupersale.
            return new Offer(superSalePriceProvider.GetUnlimitedPrice(), Products.DravotoGoldPackUnlimitedSale, 
                PackType.SaleGold, OfferType.FirstBox, _currency);
        }
    }
}
