/*
 * Hosts the offer, discount-offer and key-entry child view models and shows one of them at a time
 * through SwitchTo. Both SwitchTo and the close command first hide every assigned child; SwitchTo
 * then shows the requested one, while closing raises CloseClicked. Title and OfferDesign are read
 * from the providers on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Monetization.Model;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.DesignProviders;
using Dravoto.CustomControls.Commands;

namespace Monetization.ViewModels
{
	public class PackStateViewModel : ViewModelBase, IPackStateViewModel
	{
		private readonly IPackFormsTextProvider _textProvider;
		private readonly IOfferDesignProvider _offerDesignProvider;

		private DelegateCommand _closeCommand;
		private bool _isEnabled = true;

		public PackStateViewModel(IPackFormsTextProvider textProvider, IOfferDesignProvider offerDesignProvider)
		{
			_textProvider = textProvider;
			_offerDesignProvider = offerDesignProvider;
		}

		public string Title => _textProvider.PurchaseHeader;

		public OfferDesign OfferDesign => _offerDesignProvider.GetOfferDesign();

		public IOfferViewModel OfferViewModel { get; set; }

		public IDiscountOfferViewModel DiscountOfferViewModel { get; set; }

		public IEnterKeyViewModel EnterKeyViewModel { get; set; }

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				_isEnabled = value;
				OnPropertyChanged(nameof(IsEnabled));
			}
		}

		public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(ExecuteCloseCommand));
		
		/// <summary>
		/// A new array is built on each read, and it holds null for any child view model that was
		/// never assigned.
		/// </summary>
		private IEnumerable<IViewModelWithVisibility> ContentViewModels => new IViewModelWithVisibility[] 
		{ 
			OfferViewModel,
			DiscountOfferViewModel,
			EnterKeyViewModel
		};

		public void SwitchTo(IViewModelWithVisibility viewModel)
		{
			// Only the current child view models are accepted; anything else throws
			// ArgumentException.
			if (!ContentViewModels.Contains(viewModel)) throw new ArgumentException("This view model does not contain view model to switch");
			
			HideViewModels(ContentViewModels);

			viewModel.IsVisible = true;

			// IsAnimalVisible depends on the discount child's visibility, so it is announced again
			// after the switch.
			OnPropertyChanged(nameof(IsAnimalVisible));
			OnPropertyChanged(nameof(Title));
		}

		public event Action CloseClicked;
		
		private void ExecuteCloseCommand()
		{
			HideViewModels(ContentViewModels);
			
			CloseClicked?.Invoke();
		}
		
		private void HideViewModels(IEnumerable<IViewModelWithVisibility> viewModels)
		{
			foreach (var viewModel in viewModels)
			{
				// Unassigned children are skipped.
				if (viewModel != null)
				{
					viewModel.IsVisible = false;
				}
			}
		}
		
		public bool IsAnimalVisible => DiscountOfferViewModel != null && DiscountOfferViewModel.IsVisible;
	}
}
