/*
 * Read-only view of the container and Stripe cart view models an exit-offer UI service holds.
 */
using Monetization.ViewModels;

namespace Monetization.Services.KingLevel
{
    public interface IExitOfferSaleUiServiceSpy
    {
        IExitOfferStateViewModel ContainerViewModel { get; }

        IStripeShoppingCartViewModel StripeShoppingCartViewModel { get; }
    }
}
