/*
 * Super-sale container with the same members as the exit-offer container. SwitchTo selects the
 * offer or key-entry child to display, and OnCloseClicked reports a close.
 */
using System;
using System.Windows.Input;

namespace Monetization.ViewModels
{
    public interface ISuperSalePackStateViewModel
    {
        event Action OnCloseClicked;

        string Title { get; }
        ISingleOfferViewModel OfferViewModel { get; set; }
        IEnterKeyViewModel EnterKeyViewModel { get; set; }

        ICommand CloseCommand { get; }

        void SwitchTo(IViewModelWithVisibility viewModel);
    }
}
