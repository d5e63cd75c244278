/*
 * Builds a web payment link from four values: a decimal price string, a referrer that encodes the
 * analytics session, the product name and the country. The injected URI provider turns these into
 * the final absolute URI.
 */
using System;
using System.Globalization;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using Newtonsoft.Json;

namespace Monetization.Payments
{
    public class DirectContextualCommercePayment : WebPayment
    {
        private readonly double _paymentAmount;
        private string _referrer;
        private readonly string _productName;
        private readonly string _country;
        private readonly IUriProvider _uriProvider;

        public DirectContextualCommercePayment(
            IWebPaymentAnalyticsSender webPaymentAnalyticsSender,
            double paymentAmount,
            IUriProvider uriProvider,
            string productName,
            string country)
            : base(webPaymentAnalyticsSender)
        {
            _paymentAmount = paymentAmount;
            _uriProvider = uriProvider;
            _productName = productName;
            _country = country;
        }

        public override string GenerateLink()
        {
            // Rounds to two places before formatting. 9.999 becomes 10.00, which the "0.##"
            // pattern prints as "10", while 4.5 prints as "4.5", so the price here is in decimal
            // units, not cents.
            var price = Math.Round(Convert.ToDecimal(_paymentAmount, CultureInfo.InvariantCulture), 2);
            // InvariantCulture itself is read-only, so it has to be cloned before its number
            // format can be set.
            var cultureInfo = (CultureInfo) CultureInfo.InvariantCulture.Clone();
            cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
            var priceString = price.ToString("0.##", cultureInfo);
            // The referrer is the Base64 of the UTF-8 JSON {"analyticSessionGuid":"..."}, built
            // from the session GUID held by the base class. It is recomputed and overwritten on
            // every call.
            var serializedGuid = JsonConvert.SerializeObject(new {analyticSessionGuid = AnalyticSessionGuid.ToString()});
            var bytes = System.Text.Encoding.UTF8.GetBytes(serializedGuid);
            _referrer = Convert.ToBase64String(bytes);
            var parameters = new PaymentQueryParametersModel
            {
                Price = priceString,
                Referrer = _referrer,
                ProductName = _productName,
                Country = _country
            };
            var link = _uriProvider.ProvideUri(parameters);
            return link.AbsoluteUri;
        }
    }
}
