/*
 * Title and feature list for a pack's extra features block.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public interface IPackFeaturesTextProvider
    {
        string ExtraFeaturesTitle { get; }

        List<string> PackFeatures { get; }
    }
}
