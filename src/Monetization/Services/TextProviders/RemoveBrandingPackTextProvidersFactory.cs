/*
 * Pairs the remove-branding features provider with the advanced subscription forms provider,
 * creating new instances on each call.
 */
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Services.TextProviders
{
    public class RemoveBrandingPackTextProvidersFactory : IPackTextProvidersFactory
    {
        public IPackFormsTextProvider CreatePackFormsTextProvider()
        {
            return new RemoveBrandingAdvancedSubscriptionFormsTextProvider();
        }

        public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
        {
            return new RemoveBrandingPackFeaturesTextProvider();
        }
    }
}
