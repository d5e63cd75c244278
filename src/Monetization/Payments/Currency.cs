namespace Monetization.Payments
{
    /// <summary>
    /// Currency an offer is priced in. USD is another name of Usd.
    /// </summary>
    public enum Currency
    {
        Usd,
        Euro,
        USD = Usd
    }
}
