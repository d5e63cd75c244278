/*
 * Builds the exit-offer container view model plus its key-entry and single-offer child view
 * models.
 */
using Monetization.ViewModels;

namespace Monetization.Services.KingLevel
{
    public interface IExitOfferSaleViewModelsFactory
    {
        IExitOfferStateViewModel CreatePackContainerViewModel();

        IEnterKeyViewModel CreateEnterKeyViewModel();

        ISingleOfferViewModel CreateOfferViewModel();
    }
}
