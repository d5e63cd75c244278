/*
 * Builds a PayPal payment link by asking a payment server for it, and falls back to a locally
 * provided link when that request fails. GenerateLink picks the production or staging endpoint
 * from the environment and derives a country code from the culture name. It packs the analytics
 * session id into a Base64 JSON "custom" value, appends optional discount and first-period
 * parameters, and then makes a blocking HTTP GET. The server's response body is returned as the
 * link itself. The constructor that takes an advanced subscription model first runs the other
 * constructor, so both share the same field setup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text.RegularExpressions;
using Analytics;
using Analytics.Events.FVC;
using Common.Tools;
using Common.Tools.Web;
using Monetization.Payments.DefaultPaymentUriProviders;

namespace Monetization.Payments
{
    public class ServerSuppliedPayPalPayment : WebPayment
    {
        /// <summary>
        /// Placeholders are filled in order: price, country, custom, product name, currency; the
        /// staging template below must keep the same order.
        /// </summary>
        readonly string UrlBase = "https://payments.example/api/PaymentUrl?api_version=2&price={0}&country={1}&custom={2}&product_name={3}&currency={4}";
        readonly string UrlBaseStaging = "https://staging-payments.example/api/PaymentUrl?api_version=2&price={0}&country={1}&custom={2}&product_name={3}&currency={4}";
        readonly string _productId;
        readonly double _paymentAmount;
        readonly string _cultureName;
        readonly IEnvironmentProvider _environmentProvider;
        readonly IAnalytics _analytics;
        readonly HttpClient _httpClient;
        readonly string _currency;
        readonly IUriProvider _uriProvider;
        readonly double _discountAmount;
        private readonly PayPalAdvancedSubscriptionModel _advancedSubscription;

        public ServerSuppliedPayPalPayment(
            string productId,
            double paymentAmount,
            string cultureName,
            IWebPaymentAnalyticsSender webPaymentAnalyticsSender,
            IEnvironmentProvider environmentProvider,
            IAnalytics analytics,
            HttpClient httpClient,
            string currency,
            IUriProvider uriProvider,
            PayPalAdvancedSubscriptionModel advancedSubscription,
            double discountAmount = 0)
            : this(productId, paymentAmount, cultureName, webPaymentAnalyticsSender, environmentProvider, analytics, httpClient, currency, uriProvider, discountAmount)
        {
            // Set after the chained constructor has filled every other field; when left null,
            // GenerateLink sends the plain payment amount and no first-period parameters.
            _advancedSubscription = advancedSubscription;
        }

        /// <summary>
        /// Applied after culture parsing, so a culture of "uk" becomes "UK" and is sent as "UA",
        /// and "da" is sent as "DK"; other codes pass through unchanged.
        /// </summary>
        readonly Dictionary<string, string> _convertToPayPalCountryCodes = new Dictionary<string, string>
        {
            {"UK", "UA"},
            {"DA", "DK"}
        };

        public ServerSuppliedPayPalPayment(
            string productId,
            double paymentAmount,
            string cultureName,
            IWebPaymentAnalyticsSender webPaymentAnalyticsSender,
            IEnvironmentProvider environmentProvider,
            IAnalytics analytics,
            HttpClient httpClient,
            string currency,
            IUriProvider uriProvider,
            double discountAmount = 0)
            :base(webPaymentAnalyticsSender)
        {
            // GenerateLink serializes whatever AnalyticSessionGuid holds at call time, so it stays
            // empty unless it is set before the link is generated.
            AnalyticSessionGuid = Guid.Empty;
            _productId = productId;
            _paymentAmount = paymentAmount;
            _cultureName = cultureName;
            _environmentProvider = environmentProvider;
            _analytics = analytics;
            // A null client falls back to one of the payment's own, reused by every link it generates.
            _httpClient = httpClient ?? new HttpClient(new ProgramIdentificatorHandler());
            _currency = currency;
            _uriProvider = uriProvider;
            _discountAmount = discountAmount;
        }

        public override string GenerateLink()
        {
            string urlbase = _environmentProvider.GetEnvironment() == ApplicationEnvironment.Production ? UrlBase : UrlBaseStaging;
            string countryCode = ConvertToPayPalCountry(ExtractCountryCode(_cultureName));
            string customString = ObjectToBase64EncodedJsonSerializator.Serialize(new { AnalyticsGuid = AnalyticSessionGuid.ToString() });

            // With an advanced subscription the server receives AfterPaymentPrice as the main
            // price, while the first-period price goes in separate parameters below.
            var paymentAmount = _paymentAmount;
            if (_advancedSubscription != null)
            {
                paymentAmount = _advancedSubscription.AfterPaymentPrice;
            }

            // Invariant culture keeps the decimal separator a dot, e.g. 9.99 stays "9.99" rather
            // than "9,99"; a null country code is formatted as an empty value.
            string formattedUrl = string.Format(
                urlbase,
                paymentAmount.ToString(CultureInfo.InvariantCulture),
                countryCode,
                customString,
                _productId,
                _currency);

            // A zero or negative discount adds nothing to the query.
            if (_discountAmount > 0)
            {
                formattedUrl += string.Format("&discount_amount={0}", _discountAmount.ToString(CultureInfo.InvariantCulture));
            }
            
            if (_advancedSubscription != null)
            {
                formattedUrl += string.Format("&first_payment_price={0}&first_period_length={1}&first_period_time_unit={2}",
                    _advancedSubscription.FirstPaymentPrice.ToString(CultureInfo.InvariantCulture),
                    _advancedSubscription.FirstPeriodLength,
                    _advancedSubscription.FirstPeriodTimeUnit);
            }

            string response = string.Empty;

            try
            {
                // Blocking on Result wraps failures in an AggregateException, which is why the
                // filter below tests InnerException.
                response = _httpClient.GetStringAsync(formattedUrl).Result;
            }
            catch (Exception ex) when (ex.InnerException is HttpRequestException || ex.InnerException is System.Threading.Tasks.TaskCanceledException)
            {
                // Only request failures and timeouts fall back to the default link, which is built
                // from empty query parameters; other exceptions propagate to the caller.
                response = _uriProvider.ProvideUri(new PaymentQueryParametersModel()).AbsoluteUri;

                _analytics?.HandleEvent(new DefaultPaypalPaymentLinkGeneratedEvent());
            }

            return response;
        }

        private string ConvertToPayPalCountry(string twoLettersCountryCode)
        {
            if (twoLettersCountryCode == null || !_convertToPayPalCountryCodes.ContainsKey(twoLettersCountryCode))
            {
                return twoLettersCountryCode;
            }

            return _convertToPayPalCountryCodes[twoLettersCountryCode];
        }

        /// <summary>
        /// Worked: "en-US" yields "US" via the regex; "uk" is two characters and yields "UK"; "en"
        /// yields "EN"; null or empty yields null.
        /// </summary>
        private string ExtractCountryCode(string cultureName)
        {
            if (string.IsNullOrEmpty(cultureName))
            {
                return null;
            }

            if (cultureName.Length > 2)
            {
                // The pattern is case-sensitive, so "en-us" finds no match and the method returns
                // null.
                Match countryCodeMatch = Regex.Match(cultureName, "-([A-Z]{2})");
                if (countryCodeMatch.Success)
                {
                    return countryCodeMatch.Groups[1].Value;
                }

                return null;
            }

            return cultureName.ToUpperInvariant();
        }
    }
}
