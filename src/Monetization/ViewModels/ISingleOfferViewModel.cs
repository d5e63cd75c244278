/*
 * Offer view model for a single IOffer, with the shared payment buttons.
 */
using Monetization.Payments;

namespace Monetization.ViewModels
{
    public interface ISingleOfferViewModel : IOfferViewModelBase, IViewModelWithVisibility
    {
        IOffer Offer { get; }
    }
}
