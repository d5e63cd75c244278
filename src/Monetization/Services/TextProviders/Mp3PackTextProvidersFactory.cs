/*
 * Pairs the Mp3 pack's forms and features text providers, returning a new instance of each on
 * every call.
 */
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Services.TextProviders
{
    public class Mp3PackTextProvidersFactory : IPackTextProvidersFactory
    {
        public IPackFormsTextProvider CreatePackFormsTextProvider()
        {
            return new Mp3PackFormsTextProvider();
        }

        public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
        {
            return new Mp3PackFeaturesTextProvider(); 
        }
    }
}
