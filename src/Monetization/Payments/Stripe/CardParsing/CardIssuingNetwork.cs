namespace Monetization.Payments.Stripe.CardParsing
{
    /// <summary>
    /// List of supported card issuers (issuing network of a payment card is the card association or organization that processes, authorizes, clears and settles transactions)
    /// </summary>
    public enum CardIssuingNetwork
    {
        /// <summary>
        /// First member, so also the value of an unset field.
        /// </summary>
        Default,
        Visa,
        VisaElectron,
        /// <summary>
        /// aka Amex
        /// </summary>
        AmericanExpress,
        Maestro,
        Mastercard,
    }
}
