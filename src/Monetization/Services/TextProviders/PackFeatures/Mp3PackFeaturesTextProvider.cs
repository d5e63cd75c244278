/*
 * Provides the mp3 pack's own extra-features title but fills its feature list from the gold pack
 * feature resources.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    using Monetization.Resources;

    public class Mp3PackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public Mp3PackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Monetization.FVCMp3PackExtraFeaturesTitle;
            // These are the same four keys, in the same order, as in GoldPackFeaturesTextProvider,
            // so editing those resources changes both packs.
            PackFeatures = new List<string>()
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
