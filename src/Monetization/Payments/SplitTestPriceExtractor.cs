/*
 * Reads per-pack prices for one split-test group from a JSON array of variants and serves typed
 * lookups from them. The constructor picks the first variant whose name equals the group and keeps
 * that variant's dictionary for the requested pack type. Each GetValue overload then funnels into
 * one generic lookup. When no dictionary was kept, because the JSON was null, no variant matched,
 * or the variant lacks that pack, every lookup returns the caller's default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Monetization.Payments
{
    public class SplitTestPriceExtractor : IPriceExtractor
    {
        private readonly Dictionary<string, JToken> _packPrice;

        public SplitTestPriceExtractor(string pricesJson, PackType packType, string splitTestGroup)
        {
            if (pricesJson == null)
            {
                return;
            }

            var splitTestPrices = JsonConvert.DeserializeObject<List<VariantPrices>>(pricesJson);
            // Group names are compared exactly, and only the first matching variant is used if
            // names repeat.
            var prices = splitTestPrices.FirstOrDefault(v => v.VariantName == splitTestGroup);

            if (prices == null)
            {
                return;
            }

            switch (packType)
            {
                case PackType.KingLevel:
                    _packPrice = prices.KingLevel;
                    break;
                case PackType.SuperSale:
                    _packPrice = prices.SuperSale;
                    break;
                case PackType.Gold:
                    _packPrice = prices.Gold;
                    break;
                case PackType.RemoveBranding:
                    _packPrice = prices.RemoveBranding;
                    break;
                case PackType.Subtitles:
                    _packPrice = prices.Subtitles;
                    break;
                case PackType.SuperSpeed:
                    _packPrice = prices.SuperSpeed;
                    break;
                case PackType.Web:
                    _packPrice = prices.Web;
                    break;
                case PackType.Mp3:
                    _packPrice = prices.Mp3;
                    break;
                case PackType.Mega:
                    _packPrice = prices.Mega;
                    break;
                
                // FvdRemoveBranding and any pack type not listed above throw
                // ArgumentOutOfRangeException, so an extractor cannot be built for them.
                case PackType.FvdRemoveBranding:
                default:
                    throw new ArgumentOutOfRangeException();
            }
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
            JToken priceToken;

            // Key lookup is case-sensitive; a missing key returns the default without any
            // conversion.
            if (_packPrice != null && _packPrice.TryGetValue(priceKey, out priceToken))
            {

                try
                {
                    // A token that cannot be parsed, such as "abc" read as int, falls back to the
                    // default; only FormatException is caught, so other conversion errors reach
                    // the caller.
                    return priceToken.Value<T>();
                }
                catch (FormatException)
                {
                    return defaultValue;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Mirrors one element of the JSON array; each pack property maps price keys to raw tokens,
        /// which are converted only when read.
        /// </summary>
        private class VariantPrices
        {
            public string VariantName { get; set; }
            public Dictionary<string, JToken> Gold { get; set; }
            public Dictionary<string, JToken> RemoveBranding { get; set; }
            public Dictionary<string, JToken> Subtitles { get; set; }
            public Dictionary<string, JToken> SuperSpeed { get; set; }
            public Dictionary<string, JToken> Web { get; set; }
            public Dictionary<string, JToken> Mp3 { get; set; }
            public Dictionary<string, JToken> Mega { get; set; }
            public Dictionary<string, JToken> KingLevel { get; set; }
            public Dictionary<string, JToken> SuperSale { get; set; }
        }
    }
}
