/*
 * Presents a set of purchase offers and the one selected, with texts copied from the providers at
 * construction. The constructor validates the offers, picks the price layout and the
 * payment-button count, and optionally wires a countdown whose remaining seconds are reformatted
 * into TimerElapsed. Showing the view resets the selection to the one-year regular offer, and
 * hiding it clears the busy flag. The two payment commands set busy and raise events carrying
 * SelectedOffer for the owner to process.
 */
using SplitTesting;
using SplitTesting.Tests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.PackFeatures;
using Common.Commands;
using Common.Services;
using Monetization.Resources;

namespace Monetization.ViewModels
{
	public class OfferViewModel : ViewModelBase, IOfferViewModel
	{
		private List<string> _packFeatures;
		private bool _isVisible;
		private bool _isBusy;
		private string _timerElapsed;

		public event Action<IOffer> OnPayPalButtonClicked;
		public event Action<IOffer> OnPayWithCardButtonClicked;
		public event Action OnAlreadyHaveKeyButtonClicked;

		/// <summary>
		/// Defaults to two buttons; the constructor switches to one when the first offer's pack is
		/// in the single-button list.
		/// </summary>
		public PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } = PaymentButtonCountsVariants.TwoButtons;

		public OfferViewModel(IEnumerable<IOffer> offers, IPackFormsTextProvider formsTextProvider, IPackFeaturesTextProvider featuresTextProvider, ICountdown countdown = null)
		{
			if (offers == null) throw new ArgumentNullException(nameof(offers));

			// The sequence is materialized once, so it is enumerated only a single time. Duplicate
			// offer types, such as two Regular1Year offers, throw ArgumentException.
			IOffer[] offersArray = offers as IOffer[] ?? offers.ToArray();
			if (offersArray.Length != offersArray.Select(o => o.Type).Distinct().Count())
				throw new ArgumentException("Offers should have distinct types");

			// Exactly three offers use the Up price layout; any other count uses Right.
			OfferPricesViewType = offersArray.Length == 3 ? OfferPricesViewType.Up : OfferPricesViewType.Right;
			Offers = offersArray;
			SelectedOffer = Offers.FirstOrDefault(o => o.Type == OfferType.Regular1Year);
			// This runs the IsVisible setter, which selects Regular1Year through First, so
			// construction throws InvalidOperationException when no such offer exists.
			IsVisible = true;
			DescriptionLabelText = formsTextProvider.PurchaseBodyDescriptionText;
			AdditionalDescriptionLabelText = formsTextProvider.PurchaseBodyAdditionalDescriptionText;
			PayPalButtonText = formsTextProvider.PayPalButtonText;
			PayWithCardButtonText = formsTextProvider.PayWithCardButtonText;
			ExtraFeaturesTitleLabelText = featuresTextProvider.ExtraFeaturesTitle;
			PackFeatures = featuresTextProvider.PackFeatures;
			// The limited-offer title and timer label are set only when that split test is
			// registered and this user is in its Enabled group; otherwise they stay null.
			if (SplitTests.WasAdded<RBlimitedOfferSplitTest>() && SplitTests.GetSplitTestGroupFor<RBlimitedOfferSplitTest>() == RBlimitedOfferSplitTest.Groups.Enabled)
			{
				TitleLimitedLabelText = Monetization.Resources.Monetization.RbLimitedTitle;
				TimerElapsedLabel = Monetization.Resources.Monetization.RbLimitedTimerDescription;
			}
			TitleLabelText = formsTextProvider.PurchaseBodyTopText;
			
			// Only the first offer's pack decides the button count.
			if (IsNeedToShowSingleBuyButton(offersArray.FirstOrDefault()?.Pack))
			{
				PaymentButtonCountsVariant = PaymentButtonCountsVariants.OneButton;
			}

			if (countdown != null)
			{
				TimerElapsed = GetTimerFormatString(countdown.SecondsLeft);
				// Each tick reformats the seconds reported by the countdown.
				countdown.TimeElapsed += (sender, seconds) => TimerElapsed = GetTimerFormatString(seconds);
			}
		}

		/// <summary>
		/// Each read creates a new command instance.
		/// </summary>
		public ICommand PayPalCommand => new DelegateCommand(PayPalCommandExecute);
		public ICommand PayWithCardCommand => new DelegateCommand(PayWithCardCommandExecute);
		public ICommand AlreadyHaveKeyCommand => new DelegateCommand(AlreadyHaveKeyCommandExecute);

		public OfferPricesViewType OfferPricesViewType { get; }

		public string TitleLabelText { get; }

		[ShouldBeRemovedWithExperiment(typeof(RBlimitedOfferSplitTest))]
		public string TitleLimitedLabelText { get; }

		public string TimerElapsedLabel { get; set; }

		public string TimerElapsed
		{
			get { return _timerElapsed; }
			set
			{
				_timerElapsed = value;
				OnPropertyChanged(nameof(TimerElapsed));
			}
		}

		public string DescriptionLabelText { get; }
		public string AdditionalDescriptionLabelText { get; }
		public string ExtraFeaturesTitleLabelText { get; }

		public string PayPalButtonText { get; }
		public string PayWithCardButtonText { get; }

		public IEnumerable<IOffer> Offers { get; }

		public IOffer SelectedOffer { get; private set; }

		public OfferType SelectedOfferType
		{
			get { return SelectedOffer.Type; }
			set { SelectOffer(value); }
		}

		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				_isVisible = value;
				if (_isVisible)
				{
					// Each time the view is shown, the selection is reset to the one-year regular
					// offer, and any earlier choice is discarded.
					SelectedOfferType = OfferType.Regular1Year;
				}

				if(!_isVisible)
				{
					// Hiding clears the busy state set by the payment commands.
					IsBusy = false;
				}
				OnPropertyChanged(nameof(IsVisible));
				OnPropertyChanged(nameof(OfferPricesViewType));
			}
		}

		public bool IsBusy
		{
			get { return _isBusy; }
			set
			{
				_isBusy = value;
				OnPropertyChanged(nameof(IsBusy));
			}
		}

		public bool IsPackFeaturesVisible => PackFeatures != null && PackFeatures.Count > 0;

		public List<string> PackFeatures
		{
			get { return _packFeatures; }
			set
			{
				_packFeatures = value;
				OnPropertyChanged(nameof(PackFeatures));
				OnPropertyChanged(nameof(IsPackFeaturesVisible));
			}
		}

		private void PayPalCommandExecute()
		{
			// Busy is set before the event is raised; within this class, only hiding the view
			// clears it again.
			IsBusy = true;
			OnPayPalButtonClicked?.Invoke(SelectedOffer);
		}

		private void PayWithCardCommandExecute()
		{
			IsBusy = true;
			OnPayWithCardButtonClicked?.Invoke(SelectedOffer);
		}

		private void AlreadyHaveKeyCommandExecute()
		{
			OnAlreadyHaveKeyButtonClicked?.Invoke();
		}

		private void SelectOffer(OfferType offerType)
		{
			// First throws InvalidOperationException when no offer has the requested type.
			SelectedOffer = Offers.First(o => o.Type == offerType);
			OnPropertyChanged(nameof(SelectedOfferType));
			OnPropertyChanged(nameof(SelectedOffer));
		}

		/// <summary>
		/// Returns true only for the listed pack types; a missing pack or any other type keeps two
		/// buttons.
		/// </summary>
		private bool IsNeedToShowSingleBuyButton(PackType? packType)
		{
			if (!packType.HasValue) return false;
			switch (packType)
			{
				case PackType.Regular:
				case PackType.Premium:
				case PackType.PAudioExtractorBundle:
				case PackType.PSubtitlesEditorBundle:
				case PackType.YouTubeDownloaderPro:
				case PackType.PAudioExtractor:
				case PackType.PAudioExtractorPsBundle:
				case PackType.PSubtitlesEditor:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Splits seconds into minutes and remainder, each padded to two digits. For example, 125
		/// gives 2 and 5, shown as "02:05", and 6000 gives "100:00".
		/// </summary>
		[ShouldBeRemovedWithExperiment(typeof(RBlimitedOfferSplitTest))]
		private string GetTimerFormatString(int seconds)
		{
			var minutes = Math.Floor(seconds / 60.0);
			return string.Format("{0:00}:{1:00}", minutes, (seconds - minutes * 60));
		}
	}
}
