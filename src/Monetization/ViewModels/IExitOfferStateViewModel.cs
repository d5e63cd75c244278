/*
 * Exit-offer container holding the offer and key-entry child view models. SwitchTo selects which
 * child to display, and OnCloseClicked reports a close.
 */
using System;
using System.Windows.Input;

namespace Monetization.ViewModels
{
    public interface IExitOfferStateViewModel
    {
        event Action OnCloseClicked;

        string Title { get; }
        ISingleOfferViewModel OfferViewModel { get; set; }
        IEnterKeyViewModel EnterKeyViewModel { get; set; }

        ICommand CloseCommand { get; }

        void SwitchTo(IViewModelWithVisibility viewModel);
    }
}
