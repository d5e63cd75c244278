/*
 * Backs a key entry view in which the typed input is kept in Key, while an externally assigned
 * KeyValidationResult drives everything else. Each assignment of KeyValidationResult recomputes
 * the status Text and the free-key link flag, announces the derived visibility properties and
 * re-queries the accept and enter commands' CanExecute. The commands do no work themselves: each
 * raises an event for the owner to handle, and AcceptCommand passes the current Key along.
 */
using System;
using System.Windows.Input;
using Monetization.Resources;
using Monetization.Services.TextProviders;
using Common.Commands;
using Common.Tools;

namespace Monetization.ViewModels
{
	public class EnterKeyViewModel : ViewModelBase, IEnterKeyViewModel
	{
		private readonly IKeyValidationTextProvider _keyValidationTextProvider;
		private bool _isVisible;
		private string _key;
		private string _text;
		/// <summary>
		/// Never null after construction, because the constructor assigns a result built from false
		/// flags and an empty string, and the properties below dereference it without checks.
		/// </summary>
		private KeyValidationResult _keyValidationResult;
		/// <summary>
		/// Readonly, but the chaining constructor sets it only after the base constructor has
		/// already run UpdateGetFreeKeyVisibility, so GetFreeKeyVisibility starts false and follows
		/// this flag only from the next KeyValidationResult assignment.
		/// </summary>
		private readonly bool _isReferralSystemEnabled;
		private bool _isEnterKeyFieldDisabled;
		private bool _getFreeKeyVisibility;
		/// <summary>
		/// Commands are created on first read and stay null until then, so the KeyValidationResult
		/// setter skips their CanExecute notification.
		/// </summary>
		private DelegateCommand _enterKeyCommand;
		private DelegateCommand _getKeyCommand;
		private DelegateCommand _acceptCommand;
		private DelegateCommand _reactivateKeyCommand;
		private DelegateCommand _getFreeKeyCommand;

		public EnterKeyViewModel(IKeyValidationTextProvider keyValidationTextProvider, bool isReferralSystemEnabled)
			: this(keyValidationTextProvider)
		{
			_isReferralSystemEnabled = isReferralSystemEnabled;
		}

		public bool AllowPressKey { get; set; } = true;

		public EnterKeyViewModel(IKeyValidationTextProvider keyValidationTextProvider)
		{
			_keyValidationTextProvider = keyValidationTextProvider;
			// Assigning through the property runs UpdateText while Key is still null, so Text
			// starts as the key instructions.
			KeyValidationResult = new KeyValidationResult(false, false, string.Empty, false, false, false);
			EnterKeyOrEmail = keyValidationTextProvider.EnterKeyOrEmailText;
			UpdateText();
		}

		private bool _isGetKeyLinkVisible = true;

		public EnterKeyViewModel(IKeyValidationTextProvider keyValidationTextProvider, bool isReferralSystemEnabled, bool isGetKeyLinkVisible)
			: this(keyValidationTextProvider, isReferralSystemEnabled)
		{
			_isGetKeyLinkVisible = isGetKeyLinkVisible;
		}

		public ICommand EnterKeyCommand => _enterKeyCommand ?? (_enterKeyCommand = new DelegateCommand(EnterKeyCommandExecute, () => CanAcceptKey));
		public ICommand GetKeyCommand => _getKeyCommand ?? (_getKeyCommand = new DelegateCommand(GetKeyCommandExecute));
		/// <summary>
		/// Uses the same CanExecute rule as EnterKeyCommand and hands the current, space-stripped
		/// Key to subscribers.
		/// </summary>
		public ICommand AcceptCommand => _acceptCommand ?? (_acceptCommand = new DelegateCommand(() => OnAcceptButtonClicked?.Invoke(Key), () => CanAcceptKey));
		public ICommand ReactivateKeyCommand => _reactivateKeyCommand ?? (_reactivateKeyCommand = new DelegateCommand(ReactivateKeyCommandExecute));
		public ICommand GetFreeKeyCommand => _getFreeKeyCommand ?? (_getFreeKeyCommand = new DelegateCommand(GetFreeKeyCommandExecute));


		public event Action<string> OnAcceptButtonClicked;
		public event EventHandler OnEnterKeyButtonClicked;
		public event EventHandler OnGetKeyLinkClicked;
		public event EventHandler OnReactivateKeyClicked;
		public event EventHandler OnGetFreeKeyClicked;

		public string EnterKeyOrEmail { get; }

		public bool IsVisible
		{
			get
			{
				return _isVisible;
			}
			set
			{
				_isVisible = value;
				OnPropertyChanged(nameof(IsVisible));
			}
		}

		public string Key
		{
			get
			{
				return _key;
			}
			set
			{
				// Writes are ignored while the view is hidden.
				if (!_isVisible) return;
				
				// All spaces are removed, so "AB CD 12" becomes "ABCD12". Text is not recomputed
				// here; it follows the next KeyValidationResult assignment.
				_key = value.Replace(" ", string.Empty);
				OnPropertyChanged(nameof(Key));
			}
		}

		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
				OnPropertyChanged(nameof(Text));
			}
		}

		public KeyValidationResult KeyValidationResult
		{
			get { return _keyValidationResult; }
			set
			{
				_keyValidationResult = value;
				UpdateText();
				UpdateGetFreeKeyVisibility();
				OnPropertyChanged(nameof(IsCrossVisible));
				OnPropertyChanged(nameof(IsCheckmarkVisible));
				OnPropertyChanged(nameof(KeyValidationResult));
				OnPropertyChanged(nameof(IsGetKeyLinkVisible));
				OnPropertyChanged(nameof(IsReactivationLinkLinkVisible));
				_acceptCommand?.RaiseCanExecuteChanged();
				_enterKeyCommand?.RaiseCanExecuteChanged();
			}
		}

		public bool IsGetKeyLinkVisible
		{
			get
			{

				// Shown for a key that is invalid or in use on another PC, unless it is
				// blacklisted and not expired, and only if the constructor allowed the link. For
				// example, a valid key activated elsewhere shows the link, while a blacklisted,
				// unexpired key hides it.
				return (!KeyValidationResult.IsKeyValid || KeyValidationResult.IsKeyActivatedOnOtherPc) &&
					(!KeyValidationResult.IsKeyBlackListed || KeyValidationResult.IsKeyExpired) &&
					_isGetKeyLinkVisible;

			}
		}

		public bool IsReactivationLinkLinkVisible
		{
			get { return KeyValidationResult.CanReactivate && !KeyValidationResult.IsKeyExpired; }
		}

		public bool IsEnterKeyFieldDisabled
		{
			get { return _isEnterKeyFieldDisabled; }
			set
			{
				_isEnterKeyFieldDisabled = value;
				OnPropertyChanged(nameof(IsEnterKeyFieldDisabled));
			}
		}

		public bool CanAcceptKey
		{
			get
			{
				// Serves as CanExecute for both EnterKeyCommand and AcceptCommand, so an email
				// address, a blacklisted key or a key used on another PC is refused even when the
				// result flags it as valid.
				return KeyValidationResult.IsKeyValid &&
					   !KeyValidationResult.IsMail &&
					   !KeyValidationResult.IsKeyBlackListed &&
					   !KeyValidationResult.IsKeyActivatedOnOtherPc;
			}
		}

		public bool IsCheckmarkVisible => CanAcceptKey;

		/// <summary>
		/// An invalid result marks the field only when Key is non-empty, so an empty field shows
		/// neither cross nor checkmark.
		/// </summary>
		public bool IsCrossVisible =>
			(!KeyValidationResult.IsKeyValid && !string.IsNullOrEmpty(Key)) ||
			KeyValidationResult.IsMail ||
			KeyValidationResult.IsKeyBlackListed ||
			KeyValidationResult.IsKeyActivatedOnOtherPc;

		public bool GetFreeKeyVisibility
		{
			get { return _getFreeKeyVisibility; }
			set
			{
				if (_getFreeKeyVisibility == value) return;
				_getFreeKeyVisibility = value;
				OnPropertyChanged(nameof(GetFreeKeyVisibility));
			}
		}

		private void EnterKeyCommandExecute()
		{
			OnEnterKeyButtonClicked?.Invoke(this, EventArgs.Empty);
		}

		private void GetKeyCommandExecute()
		{
			OnGetKeyLinkClicked?.Invoke(this, EventArgs.Empty);
		}

		private void ReactivateKeyCommandExecute()
		{
			OnReactivateKeyClicked?.Invoke(this, EventArgs.Empty);
		}

		private void GetFreeKeyCommandExecute()
		{
			OnGetFreeKeyClicked?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Checks run in priority order and the first match wins. An empty key or an email shows
		/// the instructions; after that, expiry outranks blacklisting, which outranks activation on
		/// another PC. For example, a result that is both expired and blacklisted yields
		/// KeyHasExpiredText.
		/// </summary>
		private void UpdateText()
		{
			if (string.IsNullOrEmpty(Key))
			{
				Text = _keyValidationTextProvider.KeyInstructionsText;
				return;
			}

			if (KeyValidationResult.IsMail)
			{
				Text = _keyValidationTextProvider.KeyInstructionsText;
				return;
			}

			if (KeyValidationResult.IsKeyExpired)
			{
				Text = _keyValidationTextProvider.KeyHasExpiredText;
				return;
			}

			if (KeyValidationResult.IsKeyBlackListed)
			{
				Text = _keyValidationTextProvider.IllegalKeyText;
				return;
			}

			if (KeyValidationResult.IsKeyActivatedOnOtherPc)
			{
				Text = _keyValidationTextProvider.HasAlreadyBeenActivatedText;
				return;
			}

			// Reached only when none of the flags above is set; validity then picks the thank-you
			// text or the failure instructions.
			Text = KeyValidationResult.IsKeyValid ? _keyValidationTextProvider.ThankYouText : _keyValidationTextProvider.UnsuccessfulCaseHandlingInstructionsText;
		}

		private void UpdateGetFreeKeyVisibility()
		{
			// The free-key link appears only for a blacklisted, unexpired key, and only when the
			// referral system was enabled at construction.
			GetFreeKeyVisibility = KeyValidationResult.IsKeyBlackListed && !KeyValidationResult.IsKeyExpired && _isReferralSystemEnabled;
		}
	}
}
