/*
 * Selects the text set a factory creates; CommonActivationWindow is 0, the default value.
 */
namespace Monetization.Services.TextProviders
{
    public enum AlreadyHaveKeyTextProviderType
    {
        CommonActivationWindow,
        SuperSale,
        SuperSpeed
    }
}
