using System;
using Common.ViewModels;
using Monetization.Model;
using Monetization.Payments;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Adds the countdown and the two payment button captions to the shared offer view model
    /// members.
    /// </summary>
    public interface IDiscountOfferViewModel: IViewModelBase, IOfferViewModelBase
    {
        TimeSpan CountdownTime { get; }
        string PayPalButtonText { get; }
        string PayWithCardButtonText { get; }
    }
}
