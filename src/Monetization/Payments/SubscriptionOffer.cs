/*
 * Describes a subscription offer with its price, renewal price and crossed-out previous price, and
 * derives a per-month price from the subscription length. The constructor accepts only week, month
 * and six-month subscription types, so every built instance has a duration the per-month
 * calculation can resolve.
 */
using System;

namespace Monetization.Payments
{
    public class SubscriptionOffer : IOffer
    {
        public SubscriptionOffer(double price, Products product, PackType pack, OfferType type, Currency currency = Currency.Usd, string coupon = null, double crossedOutPrice = 0, double subscriptionPrice = 0)
        {
            if (type != OfferType.SubscriptionWeek && type != OfferType.SubscriptionMonth
                && type != OfferType.SubscriptionSixMonths)
            {
                // Any other OfferType throws here, before any property is set.
                throw new ArgumentException("Only subscription offer types are supported");
            }

            Price = price;
            // When not given, both the crossed-out price and the renewal price (taken from
            // subscriptionPrice) default to 0.
            PreviousPrice = crossedOutPrice;
            Product = product;
            Pack = pack;
            Type = type;
            Currency = currency;
            Coupon = coupon;
            RenewalPrice = subscriptionPrice;
        }

        public double Price { get; }
        public double RenewalPrice { get; }
        public double PreviousPrice { get; }
        /// <summary>
        /// Example: a six-month offer at 60 gives 10 per month; week and month offers both divide
        /// by 1, so a weekly offer reports its whole price.
        /// </summary>
        public double PerMonthPrice => Price / GetSubscriptionDurationInMonths();
        public Products Product { get; }
        public PackType Pack { get; }
        public OfferType Type { get; }
        public Currency Currency { get; }

        public string Coupon { get; }

        private int GetSubscriptionDurationInMonths()
        {
            switch (Type)
            {
                case OfferType.SubscriptionWeek:
                    return 1;
                case OfferType.SubscriptionMonth:
                    return 1;
                case OfferType.SubscriptionSixMonths:
                    return 6;
            }

            throw new ArgumentException("Unsupported offer type");
        }
    }
}
