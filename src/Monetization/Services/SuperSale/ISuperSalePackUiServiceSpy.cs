/*
 * Read-only view of a super-sale UI service's container view model and Stripe cart view model.
 */
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    public interface ISuperSalePackUiServiceSpy
    {
        ISuperSalePackStateViewModel ContainerViewModel { get; }

        IStripeShoppingCartViewModel StripeShoppingCartViewModel { get; }
    }
}
