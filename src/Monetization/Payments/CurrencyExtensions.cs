/*
 * Maps a Currency to a display sign and a code: Euro yields "€" and "EUR", and every other value
 * falls back to "$" and "USD".
 */
namespace Monetization.Payments
{
    public static class CurrencyExtensions
    {
        public static string ToCurrencySign(this Currency currency)
        {
            return currency == Currency.Euro ? "€" : "$";
        }

        public static string ToCurrencyCode(this Currency currency)
        {
            return currency == Currency.Euro ? "EUR" : "USD";
        }
    }
}
