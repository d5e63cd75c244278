/*
 * Builds FastSpring payment links as plain query strings. Three factories pick the base address
 * (one-step checkout, two-step product page, or the test store's product page), and only
 * CreatePayment accepts a coupon; all of them funnel into one private constructor. GenerateLink
 * then appends the price in cents as a tag, an analytics referrer when a user GUID is present, and
 * euro-specific parameters when the currency code is exactly "EUR".
 */
using System;
using System.Text;
using Common.Tools;

namespace Monetization.Payments
{
    public class FastSpringPayment : WebPayment
    {
        /// <summary>
        /// Appended directly after the base address with no separator, so it carries the remaining
        /// path of the product or checkout page.
        /// </summary>
        private readonly string _urlEnd;
        private readonly double _price;
        private readonly string _userGuid;
        private readonly string _currencyCode;
        private readonly string _urlBase;
        private readonly string _coupon;

        private const string OneStepUrlBase = "https://sites.fastspring.com/obsania/checkout/";
        private const string TwoStepUrlBase = "https://sites.fastspring.com/obsania/product/";
        private const string TwoStepUrlTestStoreBase = "https://sites.fastspring.com/obsaniatest/product/";

        public static FastSpringPayment CreateOneStepPayment(
            string urlEnd,
            IWebPaymentAnalyticsSender webPaymentAnalyticsSender,
            double price,
            string userGuid,
            string currencyCode = "USD")
        {
            return new FastSpringPayment(OneStepUrlBase, urlEnd, webPaymentAnalyticsSender, price, userGuid, currencyCode);
        }

        public static FastSpringPayment CreatePayment(
            string urlEnd,
            IWebPaymentAnalyticsSender webPaymentAnalyticsSender,
            double price,
            string userGuid,
            string currencyCode = "USD",
            string coupon = null)
        {
            return new FastSpringPayment(TwoStepUrlBase, urlEnd, webPaymentAnalyticsSender, price, userGuid, currencyCode, coupon);
        }

        public static FastSpringPayment CreateTwoStepTestStorePayment(
            string urlEnd,
            IWebPaymentAnalyticsSender webPaymentAnalyticsSender,
            double price,
            string userGuid,
            string currencyCode = "USD")
        {
            return new FastSpringPayment(TwoStepUrlTestStoreBase, urlEnd, webPaymentAnalyticsSender, price, userGuid, currencyCode);
        }

        /// <summary>
        /// Couponless overload used by the one-step and test-store factories. It chains with a null
        /// coupon, which GenerateLink then skips.
        /// </summary>
        private FastSpringPayment(
            string urlBase, 
            string urlEnd, 
            IWebPaymentAnalyticsSender webPaymentAnalyticsSender,
            double price,
            string userGuid,
            string currencyCode)
            : this(urlBase, urlEnd, webPaymentAnalyticsSender, price, userGuid, currencyCode, null)
        {
        }

        private FastSpringPayment(
            string urlBase, 
            string urlEnd, 
            IWebPaymentAnalyticsSender webPaymentAnalyticsSender,
            double price,
            string userGuid,
            string currencyCode,
            string coupon)
            : base(webPaymentAnalyticsSender)
        {
            _urlBase = urlBase;
            _urlEnd = urlEnd;
            _price = price;
            _userGuid = userGuid;
            _currencyCode = currencyCode;
            _coupon = coupon;
        }

        public override string GenerateLink()
        {
            // The price becomes whole cents after rounding to two places with the default banker's
            // rounding: 19.99 gives 1999, and 0.125 gives 0.12, so 12. Prices above about 21.47
            // million overflow Int32 and throw.
            var priceInCents = Convert.ToInt32(Math.Round(Convert.ToDecimal(_price), 2) * 100);
            var paymentLink = new StringBuilder(_urlBase + _urlEnd);
            paymentLink.Append("?");
            // Example for EUR 19.99 with coupon ABC:
            // "?tags=total=1999,total_eur=1999&referrer=...&currency=EUR&coupon=ABC". For any
            // other currency code, the total_eur tag and the currency parameter are left out.
            paymentLink.Append(string.Format("tags=total={0}", priceInCents));
            // The comparison is case-sensitive, so "eur" is handled like any non-euro code.
            if (_currencyCode == "EUR")
            {
                paymentLink.Append(string.Format(",total_eur={0}", priceInCents));
            }

            // The user GUID only gates the referrer. The encoded value is the base class's session
            // GUID, not the user GUID.
            if (!string.IsNullOrEmpty(_userGuid))
            {
                var referrer = ObjectToBase64EncodedJsonSerializator.Serialize(new
                {
                    analyticSessionGuid = AnalyticSessionGuid.ToString()
                });
                paymentLink.Append(string.Format("&referrer={0}", referrer));
            }

            if (_currencyCode == "EUR")
            {
                paymentLink.Append(string.Format("&currency={0}", _currencyCode));
            }

            if (!string.IsNullOrWhiteSpace(_coupon))
            {
                paymentLink.Append(string.Format("&coupon={0}", _coupon));
            }

            return paymentLink.ToString();
        }
    }
}
