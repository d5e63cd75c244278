/*
 * Provides the mega pack new-design extra-features title and an eight-item feature list, read from
 * resources at construction.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    using Monetization.Resources;

    public class MegaPackNewDesignFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public MegaPackNewDesignFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Monetization.FVCMegaPackNewDesignExtraFeaturesTitle;
            // Keys are ordered 1, 5, 2, 6, 3, 7, 4, 8. Even list indexes hold features 1–4 and odd
            // indexes hold 5–8, so reordering changes which feature sits at each index.
            PackFeatures = new List<string>
            {
                Monetization.FVCMegaPackFeatureNewDesign1,
                Monetization.FVCMegaPackFeatureNewDesign5,
                Monetization.FVCMegaPackFeatureNewDesign2,
                Monetization.FVCMegaPackFeatureNewDesign6,
                Monetization.FVCMegaPackFeatureNewDesign3,
                Monetization.FVCMegaPackFeatureNewDesign7,
                Monetization.FVCMegaPackFeatureNewDesign4,
                Monetization.FVCMegaPackFeatureNewDesign8
            };
        }

        public string ExtraFeaturesTitle { get; private set; }
        public List<string> PackFeatures { get; private set; }
    }
}
