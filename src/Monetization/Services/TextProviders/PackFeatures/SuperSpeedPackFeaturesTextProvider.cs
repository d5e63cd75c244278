/*
 * Supplies an empty title and an empty, non-null feature list for the super speed pack, so callers
 * need no null checks.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class SuperSpeedPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public SuperSpeedPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = string.Empty;
            PackFeatures = new List<string>();
        }

        public string ExtraFeaturesTitle { get; private set; }
        public List<string> PackFeatures { get; private set; }
    }
}
