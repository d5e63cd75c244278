using System;
using Common.ViewModels;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Adds the offer, its text provider, the countdown and the two payment button captions to the
    /// shared offer view model members.
    /// </summary>
    public interface IDiscountOfferViewModel: IViewModelBase, IOfferViewModelBase, IViewModelWithVisibility
    {
        IOffer Offer { get; }

        /// <summary>
        /// The text provider
        /// </summary>
        IDiscountOfferTextProvider TextProvider { get; }

        TimeSpan CountdownTime { get; }
        string PayPalButtonText { get; }
        string PayWithCardButtonText { get; }
    }
}
