/*
 * Hosts two content panes, the offer and the key entry. SwitchTo makes the requested pane visible
 * while hiding the other. The title comes from the text provider, and closing is only reported
 * through OnCloseClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common.Commands;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Resources;

namespace Monetization.ViewModels
{
    public class SuperSalePackStateViewModel : ViewModelBase, ISuperSalePackStateViewModel
    {
        private readonly IPackFormsTextProvider _packFormsTextProvider;

        public SuperSalePackStateViewModel(IPackFormsTextProvider packFormsTextProvider)
        {
            _packFormsTextProvider = packFormsTextProvider;
        }

        public event Action OnCloseClicked;

        public string Title => _packFormsTextProvider.PurchaseHeader;

        public ISingleOfferViewModel OfferViewModel { get; set; }
        public IEnterKeyViewModel EnterKeyViewModel { get; set; }

        public ICommand CloseCommand => new DelegateCommand(() => { OnCloseClicked?.Invoke(); });

        private IEnumerable<IViewModelWithVisibility> GetContentViewModels()
        {
            // A new array is built on each call, so it reflects the current values of both
            // settable properties, nulls included.
            return new IViewModelWithVisibility[] {OfferViewModel, EnterKeyViewModel};
        }

        /// <summary>
        /// Throws ArgumentException for a view model that is neither pane. Otherwise every non-null
        /// pane is hidden first, then the requested one is shown, and a Title change is announced
        /// so bound headers re-read it.
        /// </summary>
        public void SwitchTo(IViewModelWithVisibility viewModel)
        {
            var contentViewModels = GetContentViewModels().ToArray();
            if (!contentViewModels.Contains(viewModel))
            {
                throw new ArgumentException("This view model does not contain view model to switch");
            }
            HideViewModels(contentViewModels);

            viewModel.IsVisible = true;
            OnPropertyChanged(nameof(Title));
        }

        private void HideViewModels(IEnumerable<IViewModelWithVisibility> viewModels)
        {
            foreach (var vm in viewModels)
            {
                if (vm != null)
                {
                    vm.IsVisible = false;
                }
            }
        }
    }
}
