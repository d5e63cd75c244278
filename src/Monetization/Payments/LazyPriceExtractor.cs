/*
 * Looks up one price setting for a fixed country and pack in JSON that is read from remote
 * settings on each request, so a settings change shows up on the next call. Every typed overload
 * goes through one generic lookup, which returns the caller's default when anything along the path
 * is missing.
 */
using System;
using System.Linq;
using Common.Tools.AutonomousRemoteSettings;
using Newtonsoft.Json.Linq;

namespace Monetization.Payments
{
    public class LazyPriceExtractor : IPriceExtractor
    {
        private readonly IAutonomousRemoteSettings _remoteSettings;
        private readonly string _country;
        private readonly string _packName;

        public LazyPriceExtractor(IAutonomousRemoteSettings remoteSettings, string country, string packName)
        {
            _remoteSettings = remoteSettings;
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
            var json = _remoteSettings.Settings;
            if (String.IsNullOrWhiteSpace(json)) return defaultValue;
            var pricesInfo = JObject.Parse(json);
            // Each top-level property name is a comma-separated list of countries, matched
            // case-insensitively. With {"US,CA":{"Gold":{"Unlimited":29.99}}} and country "ca",
            // pack "Gold" and key "Unlimited" return 29.99. The first matching list wins, and if
            // it lacks the pack or key, the default comes back without consulting "all_others".
            foreach (var countryInfo in pricesInfo.Properties())
            {
                var countries = countryInfo.Name.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
                if (!countries.Contains(_country, StringComparer.InvariantCultureIgnoreCase)) continue;
                var priceToken = countryInfo.Value[_packName]?[priceKey];
                return priceToken != null ? priceToken.Value<T>() : defaultValue;
            }
            // Reached only when no list names the country. In that case "all_others" supplies the
            // value, or the default is used if it has none.
            var allOthersProperty = pricesInfo["all_others"]?[_packName]?[priceKey];
            return allOthersProperty != null ? allOthersProperty.Value<T>() : defaultValue;
        }
    }
}
