/*
 * Answers a pack's subscription, crossed-out and discount price questions by looking up fixed keys
 * in an IPriceExtractor and passing a stored fallback with each lookup. The constructor only
 * records the extractor and fourteen defaults. Every getter queries the extractor again on each
 * call and nothing is cached here, so callers get whatever the extractor holds at that moment. The
 * GetValue overload for each key follows from the type of its default (double, int or string).
 * GetDiscount is the only getter that changes the value, narrowing it to an int.
 */
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
    /// <summary>
    /// Supplies a pack's subscription, crossed-out and discount prices from the extractor, using
    /// the constructor defaults when a key is absent.
    /// </summary>
    public class SubscriptionPricesProvider : ISubscriptionPricesProvider, ICrossedOutSubscriptionPricesProvider, IDiscountPriceProvider
    {
        /// <summary>
        /// The single source of every price; each getter calls it once per call.
        /// </summary>
        private readonly IPriceExtractor _priceExtractor;
        /// <summary>
        /// Fallbacks, one per key, returned by the extractor when its data lacks that key. Lengths
        /// are ints and units are strings, so those lookups use the matching GetValue overloads.
        /// </summary>
        private readonly double _defaultInitialShortPeriodPrice;
        private readonly double _defaultShortPeriodPrice;
        private readonly int _defaultShortPeriodLength;
        private readonly string _defaultShortPeriodUnit;
        private readonly double _defaultInitialLongPeriodPrice;
        private readonly double _defaultLongPeriodPrice;
        private readonly int _defaultLongPeriodLength;
        private readonly string _defaultLongPeriodUnit;
        private readonly double _defaultUnlimitedPeriodPrice;
        private readonly double _defaultCrossedOutShortPeriodPrice;
        private readonly double _defaultCrossedOutLongPeriodPrice;
        private readonly double _defaultCrossedOutUnlimitedPeriodPrice;
        private readonly double _defaultDiscountPrice;
        private readonly double _defaultDiscount;
        /// <summary>
        /// These key names must match the price JSON exactly; the lookup is case-sensitive.
        /// </summary>
        private const string InitialShortPeriodPriceKey = "InitialShortPeriodPrice";
        private const string ShortPeriodPriceKey = "ShortPeriodPrice";
        private const string ShortPeriodLengthKey = "ShortPeriodLength";
        private const string ShortPeriodUnitKey = "ShortPeriodUnit";
        private const string InitialLongPeriodPriceKey = "InitialLongPeriodPrice";
        private const string LongPeriodPriceKey = "LongPeriodPrice";
        private const string LongPeriodLengthKey = "LongPeriodLength";
        private const string LongPeriodUnitKey = "LongPeriodUnit";
        private const string UnlimitedPeriodPriceKey = "UnlimitedPeriodPrice";
        private const string CrossedOutShortPeriodPriceKey = "CrossedOutShortPeriodPrice";
        private const string CrossedOutLongPeriodPriceKey = "CrossedOutLongPeriodPrice";
        private const string CrossedOutUnlimitedPeriodPriceKey = "CrossedOutUnlimitedPeriodPrice";
        private const string DiscountPriceKey = "DiscountPrice";
        private const string DiscountKey = "Discount";

        /// <summary>
        /// Stores arguments only. No value is checked, so a zero or negative default is returned as
        /// it is whenever its key is absent.
        /// </summary>
        public SubscriptionPricesProvider(
            IPriceExtractor priceExtractor,
            double defaultInitialShortPeriodPrice,
            double defaultShortPeriodPrice,
            int defaultShortPeriodLength,
            string defaultShortPeriodUnit,
            double defaultInitialLongPeriodPrice,
            double defaultLongPeriodPrice,
            int defaultLongPeriodLength,
            string defaultLongPeriodUnit,
            double defaultUnlimitedPeriodPrice,
            double defaultCrossedOutShortPeriodPrice,
            double defaultCrossedOutLongPeriodPrice,
            double defaultCrossedOutUnlimitedPeriodPrice,
            double defaultDiscountPrice,
            double defaultDiscount)
        {
            _priceExtractor = priceExtractor;
            _defaultInitialShortPeriodPrice = defaultInitialShortPeriodPrice;
            _defaultShortPeriodPrice = defaultShortPeriodPrice;
            _defaultShortPeriodLength = defaultShortPeriodLength;
            _defaultShortPeriodUnit = defaultShortPeriodUnit;
            _defaultInitialLongPeriodPrice = defaultInitialLongPeriodPrice;
            _defaultLongPeriodPrice = defaultLongPeriodPrice;
            _defaultLongPeriodLength = defaultLongPeriodLength;
            _defaultLongPeriodUnit = defaultLongPeriodUnit;
            _defaultUnlimitedPeriodPrice = defaultUnlimitedPeriodPrice;
            _defaultCrossedOutShortPeriodPrice = defaultCrossedOutShortPeriodPrice;
            _defaultCrossedOutLongPeriodPrice = defaultCrossedOutLongPeriodPrice;
            _defaultCrossedOutUnlimitedPeriodPrice = defaultCrossedOutUnlimitedPeriodPrice;
            _defaultDiscountPrice = defaultDiscountPrice;
            _defaultDiscount = defaultDiscount;
        }

        /// <summary>
        /// Uses InitialShortPeriodPriceKey, which is separate from ShortPeriodPriceKey, so the two
        /// prices can differ.
        /// </summary>
        public double GetInitialShortPeriodPrice()
        {
            return _priceExtractor.GetValue(InitialShortPeriodPriceKey, _defaultInitialShortPeriodPrice);
        }

        public double GetShortPeriodPrice()
        {
            return _priceExtractor.GetValue(ShortPeriodPriceKey, _defaultShortPeriodPrice);
        }

        /// <summary>
        /// The int default selects the int GetValue overload, so the value comes back as an int
        /// without a cast here.
        /// </summary>
        public int GetShortPeriodLength()
        {
            return _priceExtractor.GetValue(ShortPeriodLengthKey, _defaultShortPeriodLength);
        }

        /// <summary>
        /// The string default selects the string overload; a null default is passed through as it
        /// is.
        /// </summary>
        public string GetShortPeriodUnit()
        {
            return _priceExtractor.GetValue(ShortPeriodUnitKey, _defaultShortPeriodUnit);
        }

        public double GetInitialLongPeriodPrice()
        {
            return _priceExtractor.GetValue(InitialLongPeriodPriceKey, _defaultInitialLongPeriodPrice);
        }

        public double GetLongPeriodPrice()
        {
            return _priceExtractor.GetValue(LongPeriodPriceKey, _defaultLongPeriodPrice);
        }

        public int GetLongPeriodLength()
        {
            return _priceExtractor.GetValue(LongPeriodLengthKey, _defaultLongPeriodLength);
        }

        public string GetLongPeriodUnit()
        {
            return _priceExtractor.GetValue(LongPeriodUnitKey, _defaultLongPeriodUnit);
        }

        /// <summary>
        /// Unlimited has no length or unit keys, only this price.
        /// </summary>
        public double GetUnlimitedPeriodPrice()
        {
            return _priceExtractor.GetValue(UnlimitedPeriodPriceKey, _defaultUnlimitedPeriodPrice);
        }

        /// <summary>
        /// The crossed-out getters read their own keys with their own defaults and are not derived
        /// from the live prices.
        /// </summary>
        public double GetCrossedOutShortPeriodPrice()
        {
            return _priceExtractor.GetValue(CrossedOutShortPeriodPriceKey, _defaultCrossedOutShortPeriodPrice);
        }

        public double GetCrossedOutLongPeriodPrice()
        {
            return _priceExtractor.GetValue(CrossedOutLongPeriodPriceKey, _defaultCrossedOutLongPeriodPrice);
        }

        public double GetCrossedOutUnlimitedPeriodPrice()
        {
            return _priceExtractor.GetValue(CrossedOutUnlimitedPeriodPriceKey, _defaultCrossedOutUnlimitedPeriodPrice);
        }

        /// <summary>
        /// DiscountPriceKey is a separate key from DiscountKey, so the discounted price is never
        /// computed from the discount here.
        /// </summary>
        public double GetDiscountPrice()
        {
            return _priceExtractor.GetValue(DiscountPriceKey, _defaultDiscountPrice);
        }

        /// <summary>
        /// The discount is read as a double and truncated toward zero, as in PackTwoPricesProvider.
        /// </summary>
        public int GetDiscount()
        {
            // The cast truncates toward zero: a stored 15.9 gives 15 and -2.5 gives -2. The
            // default is a double for the same reason, so it is truncated the same way when the
            // key is absent.
            return (int) _priceExtractor.GetValue(DiscountKey, _defaultDiscount);
        }
    }
}
