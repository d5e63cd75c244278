/*
 * Formats the discount offer texts once, in the constructor, from the pack title, discount,
 * discounted price and currency.
 */
using System.Globalization;

namespace Monetization.Services.TextProviders
{
    public class GiraffeOfferTextProvider : IDiscountOfferTextProvider
    {
        public string PackName { get; }

        public string PackOffer { get; }

        public string OfferText { get; }

        public string TimerText { get; }

        public GiraffeOfferTextProvider(string title, int discount, double discountPrice, string currency)
        {
            PackName = title;
            PackOffer = string.Format(Resources.Monetization.DiscountForThisPack, discount);
            // The price is formatted with the invariant culture, so 9.99 is always written with a
            // dot whatever the user's locale.
            OfferText = string.Format(Resources.Monetization.OnlyToday, discountPrice.ToString(CultureInfo.InvariantCulture), currency);
            TimerText = Resources.Monetization.ThisOfferWillExpire;
        }
    }
}
