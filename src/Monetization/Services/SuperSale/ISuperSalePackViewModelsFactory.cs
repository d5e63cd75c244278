/*
 * Builds the super-sale container view model plus its key-entry and single-offer child view
 * models.
 */
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    public interface ISuperSalePackViewModelsFactory
    {
        ISuperSalePackStateViewModel CreatePackContainerViewModel();

        IEnterKeyViewModel CreateEnterKeyViewModel();

        ISingleOfferViewModel CreateOfferViewModel();
    }
}
