using Common.Tools;
using Common.ViewModels;
using System;
using System.Windows.Input;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Unlike IAlreadyHaveKeyViewModel, this has IsVisible, so the container view models can switch
    /// to it.
    /// </summary>
    public interface IEnterKeyViewModel 
        : IViewModelWithVisibility
    {
        string Key { get; set; }

        string Text { get; set; }

        bool IsEnterKeyFieldDisabled { get; set; }

        KeyValidationResult KeyValidationResult { get; set; }

        /// <summary>
        /// Get-only: the view reads these, and only the implementation changes them.
        /// </summary>
        bool IsCheckmarkVisible { get; }

        bool IsCrossVisible { get; }

        ICommand EnterKeyCommand { get; }

        ICommand ReactivateKeyCommand { get; }

        ICommand GetFreeKeyCommand { get; }

        ICommand GetKeyCommand { get; }

        /// <summary>
        /// Separate from IsEnterKeyFieldDisabled. Both are settable, and nothing in this interface
        /// ties them together.
        /// </summary>
        bool AllowPressKey { get; set; }

        /// <summary>
        /// Occurs when [on accept button clicked].
        /// </summary>
        event Action<string> OnAcceptButtonClicked;

        /// <summary>
        /// Occurs when [on enter key button clicked].
        /// </summary>
        event EventHandler OnEnterKeyButtonClicked;

        /// <summary>
        /// Occurs when [on GetKey link clicked].
        /// </summary>
        event EventHandler OnGetKeyLinkClicked;

        /// <summary>
        /// Occurs when [on reactivate key clicked].
        /// </summary>
        event EventHandler OnReactivateKeyClicked;

        /// <summary>
        /// Occurs when [on GetFree key now button clicked].
        /// </summary>
        event EventHandler OnGetFreeKeyClicked;
    }
}
