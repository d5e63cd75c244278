/*
 * Turns the payment query parameters into a store checkout URI, picking the live or test store
 * host from the current environment.
 */
using System;
using Common.Tools;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    /// <summary>
    /// Builds the store checkout address of a product: the live store in production, the test
    /// store otherwise. Every query value is escaped here.
    /// </summary>
    public class DirectContextualCommerceUriProvider : IUriProvider
    {
        /// <summary>
        /// Each base ends in a slash, so the escaped product name forms the first path segment.
        /// </summary>
        private const string LiveStoreBase = "https://obsania.onfastspring.com/";
        private const string TestStoreBase = "https://obsania.test.onfastspring.com/";
        private readonly IEnvironmentProvider _environmentProvider;

        public DirectContextualCommerceUriProvider(IEnvironmentProvider environmentProvider)
        {
            _environmentProvider = environmentProvider;
        }

        public Uri ProvideUri(PaymentQueryParametersModel queryParameters)
        {
            // The environment is read on every call, so a changed environment affects the next
            // URI. Anything other than Production gets the test store.
            var storeBase = _environmentProvider.GetEnvironment() == ApplicationEnvironment.Production ? LiveStoreBase : TestStoreBase;
            // Null fields become empty strings, so all four keys are always present. Example:
            // ProductName "pro pack", Price "9.99", Referrer null gives
            // "pro%20pack?price=9.99&referrer=&country=…". Escaping also turns "/" in a name into
            // %2F, so the name stays one segment.
            return new Uri(string.Format("{0}{1}?price={2}&referrer={3}&country={4}",
                storeBase,
                Uri.EscapeDataString(queryParameters.ProductName ?? string.Empty),
                Uri.EscapeDataString(queryParameters.Price ?? string.Empty),
                Uri.EscapeDataString(queryParameters.Referrer ?? string.Empty),
                Uri.EscapeDataString(queryParameters.Country ?? string.Empty)));
        }
    }
}
