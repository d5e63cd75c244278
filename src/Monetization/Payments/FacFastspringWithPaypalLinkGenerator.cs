/*
 * Builds a checkout link the same way as FacFastSpringLinkGenerator, but through the two-step
 * test-store factory method and with its own product identifiers; products other than the two
 * mapped ones throw before any payment exists.
 */
using Common.Tools;
using System;

namespace Monetization.Payments
{
    public class FacFastspringWithPaypalLinkGenerator : ILinkGenerator
    {
        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            var payment = FastSpringPayment.CreateTwoStepTestStorePayment(
                GetProductId(paymentInfo.Offer.Product),
                null,
                paymentInfo.Offer.Price,
                paymentInfo.PaymentSessionId.ToString(),
                paymentInfo.Offer.Currency.ToCurrencyCode());

            payment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return payment.GenerateLink();
        }

        private static string GetProductId(Products product)
        {
            // Each identifier is the one FacFastSpringLinkGenerator uses for the same product with
            // ppt appended; Unknown throws InvalidOperationException and any other product throws
            // ArgumentOutOfRangeException.
            switch (product)
            {
                case Products.DravotoAudioConverterUnlimitedLifetime:
                    return "dravotoaudioconverterinfinitepackunlimitedppt";
                case Products.DravotoAudioConverterUnlimited1Year:
                    return "dravotoaudioconverterinfinitepack1yearppt";
                case Products.Unknown:
                    throw new InvalidOperationException("Unknown product");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
