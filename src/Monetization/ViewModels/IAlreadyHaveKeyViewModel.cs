/*
 * Already-have-key dialog view model, observable through INotifyPropertyChanged. The view binds
 * Key, Text, IsEnterKeyFieldDisabled and the read-only checkmark and cross flags, and it invokes
 * four commands. Owners subscribe to three events that carry a string, plus OnCancel. They set
 * KeyValidationResult to report the outcome of a check.
 */
using Common.Tools;
using Common.ViewModels;
using System;
using System.Windows.Input;

namespace Monetization.ViewModels
{
    public interface IAlreadyHaveKeyViewModel :
        IViewModelBase, System.ComponentModel.INotifyPropertyChanged
    {
        string Key { get; set; }

        string Text { get; set; }

        bool IsEnterKeyFieldDisabled { get; set; }

        KeyValidationResult KeyValidationResult { get; set; }

        bool IsCheckmarkVisible { get; }

        bool IsCrossVisible { get; }

        ICommand EnterKeyCommand { get; }

        ICommand AcceptCommand { get; }

        ICommand CloseCommand { get; }

        ICommand ReactivateKeyCommand { get; }

        event Action<string> OnAcceptButtonClicked;

        event Action<string> OnKeyPropertyChanged;

        event Action<string> OnReactivateLinkClicked;

        event Action OnCancel;
    }
}
