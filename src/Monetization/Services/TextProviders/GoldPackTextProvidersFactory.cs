/*
 * Pairs the Gold pack's forms and features text providers, returning a new instance of each on
 * every call.
 */
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Services.TextProviders
{
    public class GoldPackTextProvidersFactory : IPackTextProvidersFactory
    {
        public IPackFormsTextProvider CreatePackFormsTextProvider()
        {
            return new GoldPackFormsTextProvider();
        }

        public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
        {
            return new GoldPackFeaturesTextProvider();
        }
    }
}
