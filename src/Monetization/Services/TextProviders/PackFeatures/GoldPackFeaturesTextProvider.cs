/*
 * Provides the gold pack's extra-features title and a four-item feature list, both read from
 * resources once in the constructor.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    using Monetization.Resources;

    public class GoldPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public GoldPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Monetization.FVCGoldPackSuperFeaturesTitle;
            // Mp3PackFeaturesTextProvider reuses these same four gold features. The list is
            // mutable through the getter.
            PackFeatures = new List<string>
            {
                Monetization.FVCGoldPackFeature1,
                Monetization.FVCGoldPackFeature2,
                Monetization.FVCGoldPackFeature3,
                Monetization.FVCGoldPackFeature4,
            };
        }

        public string ExtraFeaturesTitle { get; private set; }
        public List<string> PackFeatures { get; private set; }
    }
}
