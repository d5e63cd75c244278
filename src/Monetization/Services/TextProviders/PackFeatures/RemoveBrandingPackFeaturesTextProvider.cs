/*
 * Provides the remove-branding pack's extra-features title and four feature strings in numeric
 * order, read from resources once in the constructor.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    using Monetization.Resources;

    public class RemoveBrandingPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public RemoveBrandingPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Monetization.FVCRemoveBrandingPackExtraFeaturesTitle;
            // The getter returns this same list instance, so callers can alter its items; nothing
            // rebuilds it.
            PackFeatures = new List<string>
            {
                Monetization.FVCRemoveBrandingPackFeature1,
                Monetization.FVCRemoveBrandingPackFeature2,
                Monetization.FVCRemoveBrandingPackFeature3,
                Monetization.FVCRemoveBrandingPackFeature4,
            };
        }

        public string ExtraFeaturesTitle { get; private set; }
        public List<string> PackFeatures { get; private set; }
    }
}
