/*
 * Multi-offer view model: an offer list, a selected offer type and pack features, on top of the
 * shared payment buttons.
 */
using System.Collections.Generic;
using Monetization.Payments;

namespace Monetization.ViewModels
{
    public interface IOfferViewModel : IOfferViewModelBase, IViewModelWithVisibility
    {
        IEnumerable<IOffer> Offers { get; }

        OfferType SelectedOfferType { get; set; }

        bool IsPackFeaturesVisible { get; }

        List<string> PackFeatures { get; }
    }
}
