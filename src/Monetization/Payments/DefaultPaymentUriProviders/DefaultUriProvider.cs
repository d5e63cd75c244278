using System;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    /// <summary>
    /// Always gives the fixed address it was created with; the query parameters are ignored.
    /// </summary>
    public class DefaultUriProvider : IUriProvider
    {
        private readonly Uri _uri;

        public DefaultUriProvider(Uri uri)
        {
            _uri = uri;
        }

        public Uri ProvideUri(PaymentQueryParametersModel queryParameters)
        {
            return _uri;
        }
    }
}
