/*
 * Creates the pack container, enter-key, offer and discount offer view models.
 */
using Monetization.ViewModels;

namespace Monetization.Services
{
    public interface IPackViewModelsFactory
    {
        IPackStateViewModel CreatePackContainerViewModel();
        IEnterKeyViewModel CreateEnterKeyViewModel();
        IOfferViewModel CreateOfferViewModel();
        IDiscountOfferViewModel CreateDiscountOfferViewModel();
    }
}
