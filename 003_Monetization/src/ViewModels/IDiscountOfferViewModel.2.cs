using System;
using Monetization.Payments;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Listing IViewModelWithVisibility again adds nothing, because IOfferViewModelBase already
    /// inherits it.
    /// </summary>
    public interface IDiscountOfferViewModel : IOfferViewModelBase, IViewModelWithVisibility
    {
        IOffer Offer { get; }

        /// <summary>
        /// The text provider
        /// </summary>
        IDiscountOfferTextProvider TextProvider { get; }

        TimeSpan CountdownTime { get; }
    }
}
