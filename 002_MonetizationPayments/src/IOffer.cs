using System;
using Monetization.Payments.Stripe.CardParsing;

namespace Monetization.Payments
{
    /// <summary>
    /// One purchasable offer: a product of a pack, its price and currency.
    /// </summary>
    public interface IOffer
    {
        /// <summary>
        /// Price in the offer's Currency; the type allows fractional amounts.
        /// </summary>
        double Price { get; }
        /// <summary>
        /// Earlier price for the same offer, kept alongside Price so both can be shown.
        /// </summary>
        double PreviousPrice { get; }
        Products Product { get; }
        PackType Pack { get; }
        OfferType Type { get; }
        Currency Currency { get; }
        /// <summary>
        /// Coupon applied to this offer; the contract does not say whether it can be null.
        /// </summary>
        String Coupon { get;}
    }

    /// <summary>
    /// Catalogue of sellable products. Values are explicit, so existing numbers must never be
    /// reused or renumbered, since stored or transmitted values would then name a different
    /// product. Add new products with the next free number after 104.
    /// </summary>
    public enum Products
    {
        /// <summary>
        /// Zero is the default of an unset field, so it marks a product that was never assigned.
        /// </summary>
        Unknown = 0,
        InfinitePackUnlimited = 1,
        InfinitePackOneYear = 2,
        MegaPackUnlimited = 3,
        MegaPackEverywhereUnlimited = 4,
        MegaPackOneYear = 5,
        WebPackUnlimited = 6,
        MegaPackEverywhereSale = 7,
        WebPackOneYear = 8,
        WebPackSale = 9,
        GoldPackUnlimited = 10,
        GoldPackOneYear = 11,
        GoldPackSale = 12,
        RemoveBrandingPackUnlimited = 13,
        RemoveBrandingPackOneYear = 14,
        RemoveBrandingPackSale = 15,
        SubtitlesPackUnlimited = 16,
        SubtitlesPackOneYear = 17,
        SubtitlesPackSale = 18,
        SuperSpeedPackUnlimited = 19,
        SuperSpeedPackOneYear = 20,
        SuperSpeedPackSale = 21,
        Mp3PackUnlimited = 22,
        Mp3PackOneYear = 23,
        Mp3PackSale = 24,
        FvcKingLevel = 25,
        SuperSalePack = 26,
        FvcExitOffer = 27,
        GoldPackOneMonthSubscription = 28,
        GoldPackSixMonthsSubscription = 29,
        GoldPackOneMonthPreselected = 30,
        GoldPackSixMonthsPreselected = 31,
        SuperSpeedPackOneMonthSubscription = 32,
        SuperSpeedPackSixMonthsSubscription = 33,
        SuperSpeedPackOneMonthPreselected = 34,
        SuperSpeedPackSixMonthsPreselected = 35,
        WebPackOneMonthSubscription = 36,
        WebPackSixMonthsSubscription = 37,
        WebPackOneMonthPreselected = 38,
        WebPackSixMonthsPreselected = 39,
        MegaPackOneMonthSubscription = 40,
        MegaPackSixMonthsSubscription = 41,
        MegaPackOneMonthPreselected = 42,
        MegaPackSixMonthsPreselected = 43,
        Mp3PackOneMonthSubscription = 44,
        Mp3PackSixMonthsSubscription = 45,
        Mp3PackOneMonthPreselected = 46,
        Mp3PackSixMonthsPreselected = 47,
        RemoveBrandingPackOneMonthSubscription = 48,
        RemoveBrandingPackSixMonthsSubscription = 49,
        RemoveBrandingPackOneMonthPreselected = 50,
        RemoveBrandingPackSixMonthsPreselected = 51,
        SubtitlesPackOneMonthSubscription = 52,
        SubtitlesPackSixMonthsSubscription = 53,
        SubtitlesPackOneMonthPreselected = 54,
        SubtitlesPackSixMonthsPreselected = 55,
        RemoveBrandingPackNewDesignOneMonthSubscription = 56,
        RemoveBrandingPackNewDesignSixMonthsSubscription = 57,
        RemoveBrandingPackNewDesignUnlimited = 58,
        RemoveBrandingPackOneWeekSubscriptionPromotion = 59,
        RemoveBrandingPackOneMonthSubscriptionPromotion = 60,
        RemoveBrandingPackOneMonthSecondPositionSubscriptionPromotion = 61,
        RemoveBrandingPackSixMonthsSubscriptionPromotion = 62,
        SubtitlesPackOneWeekSubscriptionPromotion = 63,
        SubtitlesPackOneMonthSubscriptionPromotion = 64,
        SubtitlesPackOneMonthSecondPositionSubscriptionPromotion = 65,
        SubtitlesPackSixMonthsSubscriptionPromotion = 66,
        WebPackOneWeekSubscriptionPromotion = 67,
        WebPackOneMonthSubscriptionPromotion = 68,
        WebPackOneMonthSecondPositionSubscriptionPromotion = 69,
        WebPackSixMonthsSubscriptionPromotion = 70,
        SuperSpeedPackOneWeekSubscriptionPromotion = 71,
        SuperSpeedPackOneMonthSubscriptionPromotion = 72,
        SuperSpeedPackOneMonthSecondPositionSubscriptionPromotion = 73,
        SuperSpeedPackSixMonthsSubscriptionPromotion = 74,
        Mp3PackOneWeekSubscriptionPromotion = 75,
        Mp3PackOneMonthSubscriptionPromotion = 76,
        Mp3PackOneMonthSecondPositionSubscriptionPromotion = 77,
        Mp3PackSixMonthsSubscriptionPromotion = 78,
        GoldPackOneWeekSubscriptionPromotion = 79,
        GoldPackOneMonthSubscriptionPromotion = 80,
        GoldPackOneMonthSecondPositionSubscriptionPromotion = 81,
        GoldPackSixMonthsSubscriptionPromotion = 82,
        /// <summary>
        /// Spelling is part of the member name; renaming it breaks every caller that refers to it.
        /// </summary>
        MegaPackOneMonthSubscriptionPomotion = 83,
        MegaPackSixMonthsSubscriptionPomotion = 84,
        MegaPackEverywhereOneWeekSubscription = 85,
        MegaPackEverywhereOneMonthSubscription = 86,
        MegaPackEverywhereExitOffer = 87,
        MegaPackTrialOneWeekSubscription = 88,
        MegaPackTrialOneWeekSubscriptionExWs218 = 89,
        MegaPackOneWeekSubscriptionPromotion10ExWs218 = 90,
        PremiumUnlimited = 91,
        PremiumOneYear = 92,
        PremiumSale = 93,
        ConversionPremiumUnlimited = 94,
        ConversionPremiumOneYear = 95,
        ConversionPremiumSale = 96,
        FvdRemoveBrandingPackUnlimited = 97,
        FvdRemoveBrandingPackOneYear = 98,
        FvdRemoveBrandingPackSale = 99,
        FvdKingLevel = 100,
        FvdRemoveBrandingSubscriptionMonth = 101,
        FvdPremiumPackSubscriptionMonth = 102,
        FvdPremiumPackSubscriptionMonthSecondVer = 103,
        FvdPremiumPackSubscriptionSixMonthSecondVer = 104
    }

    /// <summary>
    /// Pack family of a product. Values are implicit and follow declaration order, so inserting or
    /// reordering members changes their numbers; append new members at the end.
    /// </summary>
    public enum PackType
    {
        KingLevel,
        SuperSale,
        Gold,
        RemoveBranding,
        Subtitles,
        SuperSpeed,
        Web,
        Mp3,
        Mega,
        Infinite,
        Premium,
        ConversionPremium,
        FvdRemoveBranding
    }

    /// <summary>
    /// Licence term of an offer. Values are implicit as well, so add new terms only at the end.
    /// </summary>
    public enum OfferType
    {
        OneYear,
        Unlimited,
        SubscriptionWeek,
        SubscriptionMonth,
        SubscriptionSixMonths,
    }
}
