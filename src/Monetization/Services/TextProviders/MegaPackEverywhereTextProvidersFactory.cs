/*
 * Pairs the Mega pack "everywhere" forms text provider with the same features provider class that
 * MegaPackTextProvidersFactory uses; only the forms provider differs.
 */
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Services.TextProviders
{
    public class MegaPackEverywhereTextProvidersFactory : IPackTextProvidersFactory
    {
        public IPackFormsTextProvider CreatePackFormsTextProvider()
        {
            return new MegaPackEverywhereNewDesignFormsTextProvider();
        }

        public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
        {
            return new MegaPackNewDesignFeaturesTextProvider();
        }
    }
}
