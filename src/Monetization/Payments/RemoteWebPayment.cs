/*
 * Produces a web payment link by first asking a payment-experiment retriever for one. If that
 * fails with a network-type error or returns no link, it builds a default link locally through the
 * URI provider. Both paths record experiment info on the shared parameters builder. The backend
 * path also computes the analytics referrer that the local fallback reuses, so
 * GenerateLinkOnBackend must run before GenerateLinkLocally.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Common.Experiments.Tools;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Payments.PaymentExperiment;
using NLog;
using Analytics;
using Analytics.Events.FVC;
using Newtonsoft.Json;

namespace Monetization.Payments
{
    public class RemoteWebPayment : WebPayment
    {
        private readonly string _productName;
        private readonly double _paymentAmount;
        private readonly string _userGuid;
        private readonly string _country;
        private readonly IPaymentExperimentRetriever _paymentExperimentRetriever;
        private readonly IUriProvider _uriProvider;
        private readonly IExtendablePaymentParametersBuilder _parametersBuilder;
        /// <summary>
        /// Starts empty and is filled only by the backend attempt when a user GUID is present. The
        /// local link sends whatever value it holds at that point.
        /// </summary>
        private string _referrer = string.Empty;
        private readonly IAnalytics _analytics;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public RemoteWebPayment(
            string productName, 
            double paymentAmount,
            string userGuid,
            string country,
            IPaymentExperimentRetriever paymentExperimentRetriever,
            IWebPaymentAnalyticsSender webPaymentAnalyticsSender, 
            IUriProvider uriProvider,
            IExtendablePaymentParametersBuilder parametersBuilder,
            IAnalytics analytics)
            : base(webPaymentAnalyticsSender)
        {
            _productName = productName;
            _paymentAmount = paymentAmount;
            _userGuid = userGuid;
            _country = country;
            _paymentExperimentRetriever = paymentExperimentRetriever;
            _uriProvider = uriProvider;
            _parametersBuilder = parametersBuilder;
            _analytics = analytics;
        }

        public override string GenerateLink()
        {
            var resultPaymentLink = string.Empty;
            // Only exceptions whose InnerException is an HttpRequestException or a
            // TaskCanceledException are caught and logged. Any other failure, including an
            // HttpRequestException with no inner exception, propagates to the caller.
            try
            {
                resultPaymentLink = GenerateLinkOnBackend();
            }
            catch (Exception ex)  when (ex.InnerException is HttpRequestException || ex.InnerException is TaskCanceledException)
            {
                Logger.Warn("Fail to generate payment link on backend: {0}", ex);
            }
            // A null or empty link from the backend falls back to the local link, just as a caught
            // failure does.
            var paymentLink = string.IsNullOrEmpty(resultPaymentLink) ? GenerateLinkLocally() : resultPaymentLink;
            Logger.Info($"Generated web payment link: {paymentLink}");
            return paymentLink;
        }

        private string GenerateLinkLocally()
        {
           _analytics.HandleEvent(new DefaultCardPaymentLinkGeneratedEvent());
           // Records the product with the "Default_link" variant, so the builder tells local links
           // apart from backend variants.
           _parametersBuilder.AppendExperimentInfo(new PaymentExperimentInfo(_productName, "Default_link"));
            // Converts the amount to whole cents: 19.99 becomes 1999 and is sent as the digits
            // "1999", unlike the decimal format of DirectContextualCommercePayment.
            var price =
                Math.Round(Convert.ToDecimal(_paymentAmount, CultureInfo.InvariantCulture), 2) * 100;
            var priceString = Convert.ToInt32(price).ToString();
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

        private string GenerateLinkOnBackend()
        {
            // The referrer is set before the experiment request, so it is passed to the retriever
            // and still reaches the local link if the request then fails.
            if (!string.IsNullOrEmpty(_userGuid))
            {
                _referrer = ObjectToBase64EncodedJsonSerializator.Serialize(new
                {
                    analyticSessionGuid = AnalyticSessionGuid.ToString()
                });
            }
            // The retriever receives the product, amount, country and referrer. Experiment info is
            // recorded only for a non-empty variant, and the returned Link is used as given.
            var paymentExperiment = _paymentExperimentRetriever.GetExperiment(_productName, _paymentAmount, _country, _referrer);
            if (!string.IsNullOrEmpty(paymentExperiment.Variant))
            {

                _parametersBuilder.AppendExperimentInfo(new PaymentExperimentInfo(_productName,
                    paymentExperiment.Variant));

            }
            return paymentExperiment.Link;
             
        }
    }
}
