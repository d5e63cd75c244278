/*
 * Immutable description of one purchasable offer: its price, product, pack, offer type, currency,
 * optional coupon and crossed-out price.
 */
namespace Monetization.Payments
{
    public class Offer : IOffer
    {
        public double Price { get; }

        public double PreviousPrice { get; }

        public Products Product { get; }

        public PackType Pack { get; }

        public OfferType Type { get; }

        public Currency Currency { get; }

        public string Coupon { get; }

        /// <summary>
        /// Unless given, the currency is Usd, the coupon is null, and the crossed-out price, stored
        /// as PreviousPrice, is 0.
        /// </summary>
        public Offer(
            double price,
            Products product,
            PackType pack,
            OfferType type,
            Currency currency = Currency.Usd,
            string coupon = null,
            double crossedOutPrice = 0)
        {
            Price = price;
            PreviousPrice = crossedOutPrice;
            Product = product;
            Pack = pack;
            Type = type;
            Currency = currency;
            Coupon = coupon;
        }
    }
}
