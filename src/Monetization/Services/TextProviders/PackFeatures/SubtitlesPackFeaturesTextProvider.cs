/*
 * Provides the subtitles pack's extra-features title and its four feature strings, all taken from
 * resources when the object is built.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    using Monetization.Resources;

    public class SubtitlesPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public SubtitlesPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Monetization.FVCSubtitlesPackSuperFeaturesTitle;
            // Numeric order is kept. The getter shares this list, so callers can modify it.
            PackFeatures = new List<string>()
            {
                Monetization.FVCSubtitlesPackFeature1,
                Monetization.FVCSubtitlesPackFeature2,
                Monetization.FVCSubtitlesPackFeature3,
                Monetization.FVCSubtitlesPackFeature4,
            };
        }

        public string ExtraFeaturesTitle { get; private set; }
        public List<string> PackFeatures { get; private set; }
    }
}
