/*
 * Holds the title and the two content panes of the exit offer window and forwards the close button
 * to OnCloseClicked. The owner assigns OfferViewModel and EnterKeyViewModel after construction and
 * then calls SwitchTo to show one of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common.Commands;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Exit offer window shell. It holds the offer and key panes, and switching leaves only one of
    /// them visible.
    /// </summary>
    public class ExitOfferStateViewModel : ViewModelBase, IExitOfferStateViewModel
    {
        public ExitOfferStateViewModel(string title)
        {
            Title = title;
        }

        public event Action OnCloseClicked;

        public string Title { get; }

        public ISingleOfferViewModel OfferViewModel { get; set; }
        public IEnterKeyViewModel EnterKeyViewModel { get; set; }

        public ICommand CloseCommand => new DelegateCommand(() => { OnCloseClicked?.Invoke(); });

        private IEnumerable<IViewModelWithVisibility> GetContentViewModels()
        {
            // Either pane may still be null here, and SwitchTo skips null entries when it hides
            // them.
            return new IViewModelWithVisibility[] {OfferViewModel, EnterKeyViewModel};
        }

        public void SwitchTo(IViewModelWithVisibility viewModel)
        {
            var contentViewModels = GetContentViewModels().ToArray();
            // Only the current OfferViewModel or EnterKeyViewModel is accepted.
            if (!contentViewModels.Contains(viewModel))
            {
                throw new ArgumentException("This view model does not contain view model to switch");
            }

            foreach (var vm in contentViewModels)
            {
                if (vm != null)
                {
                    // Every pane is hidden first, so the chosen one ends up the only visible pane,
                    // even if it was already visible.
                    vm.IsVisible = false;
                }
            }

            viewModel.IsVisible = true;
            // Title has only a getter and is set in the constructor, so this notification makes
            // bindings re-read the same value.
            OnPropertyChanged(nameof(Title));
        }
    }
}
