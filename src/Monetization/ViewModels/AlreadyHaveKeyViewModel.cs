/*
 * Backs a dialog where the user types a key or email. Typed text has its spaces stripped, and
 * OnKeyPropertyChanged is raised so outside code can validate it and assign KeyValidationResult.
 * Assigning that result refreshes the status text, the checkmark and cross flags, the reactivation
 * link and whether the accept commands can run. Accept, reactivate and close only raise events
 * that carry the current key. A flag lets a close that follows an accept skip OnCancel.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common.Commands;
using Common.Tools;
using Common.ViewModels;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    public class AlreadyHaveKeyViewModel : ViewModelBase, IAlreadyHaveKeyViewModel
    {
        public event Action<string> OnAcceptButtonClicked;
        public event Action<string> OnReactivateLinkClicked;
        public event Action<string> OnKeyPropertyChanged;
        public event Action OnCancel;

        private readonly IAlreadyHaveKeyTextProvider _textProvider;
        private string _key;
        private string _text;
        private KeyValidationResult _keyValidationResult;
        private bool _isEnterKeyFieldDisabled;
        /// <summary>
        /// Set by accept and cleared by every close, so a close right after an accept is not
        /// reported as a cancel.
        /// </summary>
        private bool _keyAccepted;

        private DelegateCommand _enterKeyCommand;
        private DelegateCommand _acceptCommand;
        private DelegateCommand _reactivateKeyCommand;
        private DelegateCommand _closeCommand;

        public AlreadyHaveKeyViewModel(IAlreadyHaveKeyTextProvider textProvider)
        {
            // Must be assigned before KeyValidationResult below, because that setter calls
            // UpdateText, which reads the provider.
            _textProvider = textProvider;
            Title = textProvider.Title;
            EnterKeyOrEmail = textProvider.EnterKeyOrEmailText;
            KeyValidationResult = new KeyValidationResult(false, false, string.Empty, false, false, false);
            UpdateText();
        }

        /// <summary>
        /// The enter key and the accept button share one action and one guard, so both run only
        /// while CanAcceptKey holds. Each command is built on first access and then reused.
        /// </summary>
        public ICommand EnterKeyCommand => _enterKeyCommand ?? (_enterKeyCommand = new DelegateCommand(ExecuteAcceptCommand, () => CanAcceptKey));
        public ICommand AcceptCommand => _acceptCommand ?? (_acceptCommand = new DelegateCommand(ExecuteAcceptCommand, () => CanAcceptKey));
        public ICommand ReactivateKeyCommand => _reactivateKeyCommand ?? (_reactivateKeyCommand = new DelegateCommand(ExecuteReactivateKeyCommand));
        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(ExecuteCloseCommand));

        private void ExecuteAcceptCommand()
        {
            _keyAccepted = true;
            OnAcceptButtonClicked?.Invoke(Key);
        }

        private void ExecuteReactivateKeyCommand()
        {
            OnReactivateLinkClicked?.Invoke(Key);
        }

        private void ExecuteCloseCommand()
        {
            // OnCancel fires only if no accept ran since the last close. The flag is then reset,
            // so the next close is judged afresh.
            if (!_keyAccepted)
            {
                OnCancel?.Invoke();
            }

            _keyAccepted = false;
        }

        public string EnterKeyOrEmail { get; }

        public string Key
        {
            get => _key;
            set
            {
                // Removes every space, e.g. "AB CD 12" becomes "ABCD12", and listeners and
                // commands receive the stripped value. Text is not refreshed here, only when a
                // validation result is assigned.
                _key = value.Replace(" ", string.Empty);
                OnPropertyChanged();
                OnKeyPropertyChanged?.Invoke(Key);
            }
        }

        public string Title { get; }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                OnPropertyChanged();
            }
        } 

        public KeyValidationResult KeyValidationResult
        {
            get => _keyValidationResult;
            set
            {
                _keyValidationResult = value;

                UpdateText();

                // The getters that read the result have no setters of their own, so their
                // notifications are raised here.
                OnPropertyChanged(nameof(IsCrossVisible));
                OnPropertyChanged(nameof(IsCheckmarkVisible));
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsReactivationLinkLinkVisible));

                // Null-conditional because the commands are created lazily; before first access
                // there is nothing to notify.
                _acceptCommand?.RaiseCanExecuteChanged();
                _enterKeyCommand?.RaiseCanExecuteChanged();
            }
        }

        public bool IsGetKeyLinkVisible => false;
        public bool IsReactivationLinkLinkVisible => KeyValidationResult.CanReactivate;

        public bool IsEnterKeyFieldDisabled
        {
            get => _isEnterKeyFieldDisabled;
            set
            {
                _isEnterKeyFieldDisabled = value;
                OnPropertyChanged();
            }
        }

        public bool CanAcceptKey
        {
            get
            {
                // True only for a valid key that is not an email address, is not blacklisted and
                // is not activated on this or another PC.
                return KeyValidationResult.IsKeyValid 
                       && KeyValidationResult.IsMail == false 
                       && KeyValidationResult.IsKeyBlackListed == false
                       && KeyValidationResult.IsKeyActivatedOnOtherPc == false
                       && KeyValidationResult.IsKeyActivatedOnThisPc == false;
            }
        }

        public bool IsCheckmarkVisible => CanAcceptKey;

        public bool IsCrossVisible
        {
            get
            {
                // The cross is hidden only when the key is valid or empty and none of the email,
                // blacklist or activation flags is set. E.g. key "ABC" with IsKeyValid false shows
                // the cross, and an empty key with no flags hides it.
                if (KeyValidationResult.IsKeyValid 
                    || string.IsNullOrEmpty(Key))
                {
                    if (KeyValidationResult.IsMail == false 
                        && KeyValidationResult.IsKeyBlackListed == false 
                        && KeyValidationResult.IsKeyActivatedOnOtherPc == false 
                        && KeyValidationResult.IsKeyActivatedOnThisPc == false)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins: email, expired, blacklisted,
        /// other PC, this PC, then valid versus failed. A key that is both expired and blacklisted
        /// shows the expired text, and an email gets the same instructions as an empty key.
        /// </summary>
        private void UpdateText()
        {
            if (string.IsNullOrEmpty(Key))
            {
                Text = _textProvider.KeyInstructionsText;
            }
            else
            {
                if (KeyValidationResult.IsMail)
                {
                    Text = _textProvider.KeyInstructionsText;
                }
                else if (KeyValidationResult.IsKeyExpired)
                {
                    Text = _textProvider.KeyHasExpiredText;
                }
                else if (KeyValidationResult.IsKeyBlackListed)
                {
                    Text = _textProvider.IllegalKeyText;
                }
                else if (KeyValidationResult.IsKeyActivatedOnOtherPc)
                {
                    Text = _textProvider.HasAlreadyBeenActivatedText;
                }
                else if (KeyValidationResult.IsKeyActivatedOnThisPc)
                {
                    Text = _textProvider.HasAlreadyInstalledOnCurrentPcText;
                }
                else
                {
                    Text = KeyValidationResult.IsKeyValid ? _textProvider.ThankYouText : _textProvider.UnsuccessfulCaseHandlingInstructionsText;
                }
            }
        }
    }
}
