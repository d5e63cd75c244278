/*
 * Translates each Products value into a fixed product id string. The translation is one switch
 * with no lookup table and no fallback value. Unknown and any value without its own case both
 * throw, so every new Products member needs a case here before GetCanonicalProductId can return
 * anything for it.
 */
using System;

// ReSharper disable InconsistentNaming
namespace Monetization.Payments
{
    public static class OfferNameToCanonicalProductIdMapping
    {
        /// <summary>
        /// Ids are written out as literals and follow no single scheme, so they cannot be derived
        /// from the enum member name. A new case must copy its exact id, because nothing here
        /// checks its spelling.
        /// </summary>
        public static string GetCanonicalProductId(Products product)
        {
            switch (product)
            {
                // The first block holds the lifetime, one-year and sale products of each pack.
                // Their ids vary in form from pack to pack, so do not infer one id from its
                // neighbours.
                case Products.MegaPackUnlimited:
                    return "dravotovideoconvertermegapackunlimited";
                case Products.MegaPackOneYear:
                    return "dravotovideoconvertermegapack1year";
                case Products.WebPackUnlimited:
                    return "dravotovideoconverterwebpackunlimited";
                case Products.WebPackOneYear:
                    return "dravotovideoconverterwebpack1year";
                // Sale ids are short standalone names that do not share the long prefix of the
                // lifetime and one-year ids.
                case Products.WebPackSale:
                    return "webpacksale";
                case Products.GoldPackUnlimited:
                    return "dravotovideoconvertergoldpackunlimited";
                case Products.GoldPackOneYear:
                    return "dravotovideoconvertergoldpack1year";
                case Products.GoldPackSale:
                    return "goldpacksale85";
                // The remove-branding ids in this block are built on "goldpacktotal", not on
                // "removebranding", so the pack named in an id does not always match the enum
                // member.
                case Products.RemoveBrandingPackUnlimited:
                    return "dravotogoldpacktotalunlimited";
                case Products.RemoveBrandingPackOneYear:
                    return "dravotogoldpacktotal1year";
                case Products.RemoveBrandingPackSale:
                    return "removebrandingsale85";
                case Products.SubtitlesPackUnlimited:
                    return "dravotovideoconvertersubtitlepackunlimited";
                // The subtitles one-year id drops the "pack" word that its lifetime id contains.
                case Products.SubtitlesPackOneYear:
                    return "dravotovideoconvertersubtitle1year";
                case Products.SubtitlesPackSale:
                    return "subtitlespacksale85";
                case Products.SuperSpeedPackUnlimited:
                    return "superspeedpackunlimited";
                case Products.SuperSpeedPackOneYear:
                    return "superspeedpack1year";
                case Products.SuperSpeedPackSale:
                    return "superspeedpacksale45";
                // The mp3 lifetime id ends in "forever" rather than "unlimited", and neither mp3
                // id here shares the prefix used by the other packs.
                case Products.Mp3PackUnlimited:
                    return "videotomp3forever";
                case Products.Mp3PackOneYear:
                    return "videotomp31year";
                case Products.Mp3PackSale:
                    return "conversiontomp3sale85";
                // FvcKingLevel maps to "goldpack2", an id that contains no part of the member
                // name.
                case Products.FvcKingLevel:
                    return "goldpack2";
                case Products.FvcExitOffer:
                    return "dravoto-gold-pack-exit-offer";
                // From here on the ids are hyphenated. Within each pack, the one-month and
                // six-month Subscription members end in "-sb", and the matching Preselected
                // members use the same id without that suffix, e.g. "...gold-pack-1-month-sb"
                // versus "...gold-pack-1-month". The order of cases differs between packs but does
                // not matter in a switch.
                case Products.GoldPackOneMonthSubscription:
                    return "dravoto-gold-pack-1-month-sb";
                case Products.GoldPackSixMonthsSubscription:
                    return "dravoto-gold-pack-6-month-sb";
                case Products.GoldPackOneMonthPreselected:
                    return "dravoto-gold-pack-1-month";
                case Products.GoldPackSixMonthsPreselected:
                    return "dravoto-gold-pack-6-month";
                case Products.SuperSpeedPackOneMonthSubscription:
                    return "dravoto-super-speed-pack-1-month-sb";
                case Products.SuperSpeedPackSixMonthsSubscription:
                    return "dravoto-super-speed-pack-6-month-sb";
                case Products.SuperSpeedPackOneMonthPreselected:
                    return "dravoto-super-speed-pack-1-month";
                case Products.SuperSpeedPackSixMonthsPreselected:
                    return "dravoto-super-speed-pack-6-month";
                case Products.WebPackOneMonthSubscription:
                    return "dravoto-web-pack-1-month-sb";
                case Products.WebPackOneMonthPreselected:
                    return "dravoto-web-pack-1-month";
                case Products.WebPackSixMonthsSubscription:
                    return "dravoto-web-pack-6-month-sb";
                case Products.WebPackSixMonthsPreselected:
                    return "dravoto-web-pack-6-month";
                case Products.MegaPackOneMonthSubscription:
                    return "dravoto-mega-pack-1-month-sb";
                case Products.MegaPackOneMonthPreselected:
                    return "dravoto-mega-pack-1-month";
                case Products.MegaPackSixMonthsSubscription:
                    return "dravoto-mega-pack-6-month-sb";
                case Products.MegaPackSixMonthsPreselected:
                    return "dravoto-mega-pack-6-month";
                // The mp3 ids leave out the "-pack" word used by the other packs, e.g.
                // "...mp3-1-month-sb".
                case Products.Mp3PackOneMonthSubscription:
                    return "dravoto-mp3-1-month-sb";
                case Products.Mp3PackOneMonthPreselected:
                    return "dravoto-mp3-1-month";
                case Products.Mp3PackSixMonthsSubscription:
                    return "dravoto-mp3-6-month-sb";
                case Products.Mp3PackSixMonthsPreselected:
                    return "dravoto-mp3-6-month";
                case Products.RemoveBrandingPackOneMonthSubscription:
                    return "dravoto-remove-branding-1-month-sb";
                case Products.RemoveBrandingPackSixMonthsSubscription:
                    return "dravoto-remove-branding-6-month-sb";
                case Products.RemoveBrandingPackOneMonthPreselected:
                    return "dravoto-remove-branding-1-month";
                case Products.RemoveBrandingPackSixMonthsPreselected:
                    return "dravoto-remove-branding-6-month";
                case Products.SubtitlesPackOneMonthSubscription:
                    return "dravoto-subtitles-pack-1-month-sb";
                case Products.SubtitlesPackSixMonthsSubscription:
                    return "dravoto-subtitles-pack-6-month-sb";
                case Products.SubtitlesPackOneMonthPreselected:
                    return "dravoto-subtitles-pack-1-month";
                case Products.SubtitlesPackSixMonthsPreselected:
                    return "dravoto-subtitles-pack-6-month";
                // SuperSalePack has a single unhyphenated id.
                case Products.SuperSalePack:
                    return "dravotosupersale";
                // The new-design remove-branding products reuse the subscription id form with a
                // "-new" suffix. Their lifetime variant uses "unlimited-new".
                case Products.RemoveBrandingPackNewDesignOneMonthSubscription:
                    return "dravoto-remove-branding-1-month-sb-new";
                case Products.RemoveBrandingPackNewDesignSixMonthsSubscription:
                    return "dravoto-remove-branding-6-month-sb-new";
                case Products.RemoveBrandingPackNewDesignUnlimited:
                    return "dravoto-remove-branding-unlimited-new";

                // Promotion products come in four variants per pack: one week, one month, one
                // month "secondposition" and six months, each ending in "sub-promotion".
                case Products.RemoveBrandingPackOneWeekSubscriptionPromotion:
                    return "dravoto-remove-branding-1-week-sub-promotion";
                case Products.RemoveBrandingPackOneMonthSubscriptionPromotion:
                    return "dravoto-remove-branding-1-month-sub-promotion";

                case Products.RemoveBrandingPackOneMonthSecondPositionSubscriptionPromotion:
                    return "dravoto-remove-branding-1-month-secondposition-sub-promotion";
                // The six-month promotion id uses "6-month" for remove branding but "6-months" for
                // subtitles, web, mp3, super speed and gold, so the plural cannot be assumed.
                case Products.RemoveBrandingPackSixMonthsSubscriptionPromotion:
                    return "dravoto-remove-branding-6-month-sub-promotion";

                case Products.SubtitlesPackOneWeekSubscriptionPromotion:
                    return "dravoto-subtitles-pack-1-week-sub-promotion";
                case Products.SubtitlesPackOneMonthSubscriptionPromotion:
                    return "dravoto-subtitles-pack-1-month-sub-promotion";
                case Products.SubtitlesPackOneMonthSecondPositionSubscriptionPromotion:
                    return "dravoto-subtitles-pack-1-month-secondposition-sub-promotion";
                case Products.SubtitlesPackSixMonthsSubscriptionPromotion:
                    return "dravoto-subtitles-pack-6-months-sub-promotion";

                case Products.WebPackOneWeekSubscriptionPromotion:
                    return "dravoto-web-pack-1-week-sub-promotion";
                case Products.WebPackOneMonthSubscriptionPromotion:
                    return "dravoto-web-pack-1-month-sub-promotion";
                case Products.WebPackOneMonthSecondPositionSubscriptionPromotion:
                    return "dravoto-web-pack-1-month-secondposition-sub-promotion";
                case Products.WebPackSixMonthsSubscriptionPromotion:
                    return "dravoto-web-pack-6-months-sub-promotion";

                case Products.Mp3PackOneWeekSubscriptionPromotion:
                    return "dravoto-mp3-1-week-sub-promotion";
                case Products.Mp3PackOneMonthSubscriptionPromotion:
                    return "dravoto-mp3-1-month-sub-promotion";
                case Products.Mp3PackOneMonthSecondPositionSubscriptionPromotion:
                    return "dravoto-mp3-1-month-secondposition-sub-promotion";
                case Products.Mp3PackSixMonthsSubscriptionPromotion:
                    return "dravoto-mp3-6-months-sub-promotion";

                case Products.SuperSpeedPackOneWeekSubscriptionPromotion:
                    return "dravoto-super-speed-pack-1-week-sub-promotion";
                case Products.SuperSpeedPackOneMonthSubscriptionPromotion:
                    return "dravoto-super-speed-pack-1-month-sub-promotion";
                case Products.SuperSpeedPackOneMonthSecondPositionSubscriptionPromotion:
                    return "dravoto-super-speed-pack-1-month-secondposition-sub-promotion";
                case Products.SuperSpeedPackSixMonthsSubscriptionPromotion:
                    return "dravoto-super-speed-pack-6-months-sub-promotion";

                case Products.GoldPackOneWeekSubscriptionPromotion:
                    return "dravoto-gold-pack-1-week-sub-promotion";
                case Products.GoldPackOneMonthSubscriptionPromotion:
                    return "dravoto-gold-pack-1-month-sub-promotion";
                case Products.GoldPackOneMonthSecondPositionSubscriptionPromotion:
                    return "dravoto-gold-pack-1-month-secondposition-sub-promotion";
                case Products.GoldPackSixMonthsSubscriptionPromotion:
                    return "dravoto-gold-pack-6-months-sub-promotion";

                // The mega-pack "everywhere" products mix promotion-style weekly ids with a
                // lifetime id. Their sale and exit-offer variants append "-sale" and "-exit-offer"
                // to that lifetime id.
                case Products.MegaPackEverywhereOneWeekSubscription:
                    return "dravoto-mega-pack-1-week-sub-promotion";
                case Products.MegaPackEverywhereOneMonthSubscription:
                    return "dravoto-mega-pack-1-month-secondposition-sub-promotion";
                case Products.MegaPackEverywhereUnlimited:
                    return "dravoto-mega-pack-lifetime";
                case Products.MegaPackEverywhereSale:
                    return "dravoto-mega-pack-lifetime-sale";
                case Products.MegaPackEverywhereExitOffer:
                    return "dravoto-mega-pack-lifetime-exit-offer";

                // The two trial members map to two different weekly ids, one named as a trial
                // version and one as a mega-pack trial.
                case Products.MegaPackTrialOneWeekSubscription:
                    return "dravoto-trial-version-1-week";
                case Products.MegaPackTrialOneWeekSubscriptionExWs218:
                    return "dravoto-mega-pack-1-week-trial";

                // Weekly mega-pack promotion whose id adds "-10" to the usual promotion form.
                case Products.MegaPackOneWeekSubscriptionPromotion10ExWs218:
                    return "dravoto-mega-pack-1-week-sub-promotion-10";

                // Unknown is rejected with InvalidOperationException, which callers can tell apart
                // from an unmapped value.
                case Products.Unknown:
                    throw new InvalidOperationException("Unknown product");
                // Any value without a case, including a newly added member, throws
                // ArgumentOutOfRangeException naming the product parameter.
                default:
                    throw new ArgumentOutOfRangeException(nameof(product), "Product not found");
            }
        }
    }
}
// ReSharper restore InconsistentNaming
