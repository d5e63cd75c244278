/*
 * Reads price settings by key as int, double or string, falling back to a caller-supplied default.
 */
namespace Monetization.Payments
{
    public interface IPriceExtractor
    {
        int GetValue(string priceKey, int defaultValue);
        double GetValue(string priceKey, double defaultValue);
        string GetValue(string priceKey, string defaultValue);
    }
}
