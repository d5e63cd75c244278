/*
 * Pack purchase container view model. It holds the offer, discount-offer and key-entry child view
 * models and takes the one to display through SwitchTo. It exposes title, design and animal flag,
 * a settable IsEnabled, and raises CloseClicked.
 */
using System;
using System.Windows.Input;
using Monetization.Model;

namespace Monetization.ViewModels
{
    public interface IPackStateViewModel
    {
        string Title { get; }
        OfferDesign OfferDesign { get; }
        IOfferViewModel OfferViewModel { get; set; }
        IDiscountOfferViewModel DiscountOfferViewModel { get; set; }
        IEnterKeyViewModel EnterKeyViewModel { get; set; }

        ICommand CloseCommand { get; }

        void SwitchTo(IViewModelWithVisibility viewModel);

        bool IsAnimalVisible { get; }

        bool IsEnabled { get; set; }

        event Action CloseClicked;
    }
}
