/*
 * Supplies an empty title and an empty, non-null feature list for the infinite pack, so callers
 * can iterate without null checks.
 */
using System.Collections.Generic;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class InfinitePackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public InfinitePackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = string.Empty;
            PackFeatures = new List<string>();
        }

        public string ExtraFeaturesTitle { get; private set; }
        public List<string> PackFeatures { get; private set; }
    }
}
