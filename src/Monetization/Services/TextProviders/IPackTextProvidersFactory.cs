/*
 * Creates the forms text provider and the features text provider that describe a pack.
 */
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Services.TextProviders
{
    public interface IPackTextProvidersFactory
    {
        IPackFormsTextProvider CreatePackFormsTextProvider();

        IPackFeaturesTextProvider CreatePackFeaturesTextProvider();
    }
}
