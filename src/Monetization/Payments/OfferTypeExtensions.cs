/*
 * Classifies offer types and names them for analytics. IsUnlimited and IsSubscription never both
 * hold for one value, because OneYear counts as a subscription type while Unlimited does not.
 */
using System;

namespace Monetization.Payments
{
    public static class OfferTypeExtensions
    {
        public static bool IsUnlimited(this OfferType offerType)
        {
            return offerType == OfferType.Unlimited;
        }

        /// <summary>
        /// Weekly, monthly, six-month and one-year offers count as subscriptions. Any other value,
        /// including Unlimited, returns false.
        /// </summary>
        public static bool IsSubscription(this OfferType offerType)
        {
            return 
                offerType == OfferType.SubscriptionWeek ||
                offerType == OfferType.SubscriptionMonth ||
                offerType == OfferType.SubscriptionSixMonths ||
                offerType == OfferType.OneYear;
        }

        /// <summary>
        /// Only the five listed types have an analytics name; any other value throws
        /// ArgumentOutOfRangeException carrying that value.
        /// </summary>
        public static string ToAnalyticsString(this OfferType offerType)
        {
            switch (offerType)
            {
                case OfferType.OneYear:
                    return "one_year";
                case OfferType.Unlimited:
                    return "unlimited";
                case OfferType.SubscriptionMonth:
                    return "one_month";
                case OfferType.SubscriptionSixMonths:
                    return "six_months";
                case OfferType.SubscriptionWeek:
                    return "one_week";
                default:
                    throw new ArgumentOutOfRangeException(nameof(offerType), offerType, null);
            }
        }
    }
}
