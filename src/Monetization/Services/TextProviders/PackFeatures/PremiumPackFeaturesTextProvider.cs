/*
 * Provides the premium pack's short extra-features title and a four-item feature list from
 * resources, set once at construction.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    using Monetization.Resources;

    public class PremiumPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public PremiumPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Monetization.FVDPremiumPackSuperFeaturesTitleShort;
            // Features 3 and 2 are swapped here, so list index 1 holds feature 3 and index 2 holds
            // feature 2.
            PackFeatures = new List<string>
            {
                Monetization.FVDPremiumPackFeature1,
                Monetization.FVDPremiumPackFeature3,
                Monetization.FVDPremiumPackFeature2,
                Monetization.FVDPremiumPackFeature4,
            };
        }

        public string ExtraFeaturesTitle { get; private set; }
        public List<string> PackFeatures { get; private set; }
    }
}
