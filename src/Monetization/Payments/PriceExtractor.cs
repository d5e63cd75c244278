/*
 * Resolves one price setting for a fixed country and pack from a JSON string given at
 * construction. It follows the same order as LazyPriceExtractor: the first country list containing
 * the country decides, then "all_others", then the caller's default.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Monetization.Payments
{
    public class PriceExtractor : IPriceExtractor
    {
        private readonly string _pricesJson;
        private readonly string _country;
        private readonly string _packName;

        public PriceExtractor(string pricesJson, string country, string packName)
        {
            _pricesJson = pricesJson;
            _country = country;
            _packName = packName;
        }

        public int GetValue(string priceKey, int defaultValue)
        {
            return GetValue<int>(priceKey, defaultValue);
        }

        public double GetValue(string priceKey, double defaultValue)
        {
            return GetValue<double>(priceKey, defaultValue);
        }

        public string GetValue(string priceKey, string defaultValue)
        {
            return GetValue<string>(priceKey, defaultValue);
        }

        private T GetValue<T>(string priceKey, T defaultValue)
        {
            // Null or blank JSON returns the default without parsing. Otherwise the string is
            // parsed again on every call, and malformed JSON makes JObject.Parse throw.
            if (String.IsNullOrWhiteSpace(_pricesJson)) return defaultValue;
            var pricesInfo = JObject.Parse(_pricesJson);
            foreach (var countryInfo in pricesInfo.Properties())
            {
                var countries = countryInfo.Name.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
                if (!countries.Contains(_country, StringComparer.InvariantCultureIgnoreCase)) continue;
                var priceToken = countryInfo.Value[_packName]?[priceKey];
                // Value<T> converts the token to the requested type, so the same key can be read
                // as int, double or string depending on which public overload is called.
                return priceToken != null ? priceToken.Value<T>() : defaultValue;
            }
            var allOthersProperty = pricesInfo["all_others"]?[_packName]?[priceKey];
            return allOthersProperty != null ? allOthersProperty.Value<T>() : defaultValue;
        }
    }
}
