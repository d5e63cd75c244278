/*
 * Builds a one-step checkout link for an offer: GenerateLinkFor resolves the product to a store
 * identifier, creates a FastSpringPayment from the offer's price and currency, tags it with the
 * payment session and returns its link.
 */
using Common.Tools;
using System;

namespace Monetization.Payments
{
    public class FacFastSpringLinkGenerator : ILinkGenerator
    {
        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            // GetProductId is evaluated first as an argument, so an unsupported product throws
            // before any payment is created; the session id is passed here as text and again below
            // as a Guid.
            var payment = FastSpringPayment.CreateOneStepPayment(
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
            switch (product)
            {
                case Products.DravotoAudioConverterUnlimitedLifetime:
                    return "dravotoaudioconverterinfinitepackunlimited";
                case Products.DravotoAudioConverterUnlimited1Year:
                    return "dravotoaudioconverterinfinitepack1year";
                case Products.Unknown:
                    throw new InvalidOperationException("Unknown product");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
