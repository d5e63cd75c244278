/*
 * Chooses the in-app payment title provider for a pack type.
 */
using Monetization.Payments;

namespace Monetization.Services.TextProviders.InApp
{
    public interface IInAppPaymentTextProviderFactory
    {
        IInAppPaymentTextProvider GetTextProvider(PackType packType);
    }
}
