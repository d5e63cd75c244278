/*
 * Supplies the title shown for an in-app payment.
 */
namespace Monetization.Services.TextProviders.InApp
{
    public interface IInAppPaymentTextProvider
    {
        string Title { get; }
    }
}
