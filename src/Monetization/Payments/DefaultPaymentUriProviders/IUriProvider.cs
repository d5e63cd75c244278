using System;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    /// <summary>
    /// Standard interface to all URI providers.
    /// </summary>
    public interface IUriProvider
    {
        /// <summary>
        /// Builds the payment address from the given query parameters.
        /// </summary>
        Uri ProvideUri(PaymentQueryParametersModel queryParameters);
             
    }
}
