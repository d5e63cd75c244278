/*
 * Pairs the Mega pack new-design forms and features text providers, creating new instances on each
 * call. The features class is shared with the "everywhere" variant.
 */
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Services.TextProviders
{
    public class MegaPackTextProvidersFactory : IPackTextProvidersFactory
    {
        public IPackFormsTextProvider CreatePackFormsTextProvider()
        {
            return new MegaPackNewDesignFormsTextProvider();
        }

        public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
        {
            return new MegaPackNewDesignFeaturesTextProvider();
        }
    }
}
