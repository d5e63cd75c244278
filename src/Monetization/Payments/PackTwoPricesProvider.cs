/*
 * Supplies a pack's lifetime, one-year and discount prices and its discount figure by asking the
 * price extractor for fixed keys. The constructor defaults are used whenever the extractor finds
 * no value. The extractor already knows the country and pack, so this class only chooses the key
 * and the fallback.
 */
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
    public class PackTwoPricesProvider : IPackTwoPricesProviderWithDiscount
    {
        private readonly double _defaultOneYearPrice;
        private readonly double _defaultUnlimitedPrice;
        private readonly double _defaultDiscountPrice;
        private readonly double _defaultDiscount;
        private readonly IPriceExtractor _priceExtractor;
        /// <summary>
        /// These key names must match the property names inside each pack entry that the extractor
        /// reads, e.g. "Unlimited" or "DiscountPrice".
        /// </summary>
        private const string UnlimitedPriceKey = "Unlimited";
        private const string OneYearPriceKey = "OneYear";
        private const string Discount = "Discount";
        private const string DiscountPrice = "DiscountPrice";

        public PackTwoPricesProvider(
            IPriceExtractor priceExtractor,
            double defaultOneYearPrice,
            double defaultUnlimitedPrice,
            double defaultDiscountPrice,
            double defaultDiscount)
        {
            _defaultOneYearPrice = defaultOneYearPrice;
            _defaultUnlimitedPrice = defaultUnlimitedPrice;
            _defaultDiscountPrice = defaultDiscountPrice;
            _defaultDiscount = defaultDiscount;
            _priceExtractor = priceExtractor;
        }

        public double GetUnlimitedPrice()
        {
            return _priceExtractor.GetValue(UnlimitedPriceKey, _defaultUnlimitedPrice);
        }

        public double GetOneYearPrice()
        {
            return _priceExtractor.GetValue(OneYearPriceKey, _defaultOneYearPrice);
        }

        public double GetDiscountPrice()
        {
            return _priceExtractor.GetValue(DiscountPrice, _defaultDiscountPrice);
        }

        /// <summary>
        /// The discount is read through the double overload and then truncated toward zero, so
        /// 15.9, whether from the settings or the default, becomes 15.
        /// </summary>
        public int GetDiscount()
        {
            return (int) _priceExtractor.GetValue(Discount, _defaultDiscount);
        }
    }
}
