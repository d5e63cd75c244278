/*
 * Attention popup for paid functionality. It supplies text and thumbnail providers and a startup
 * location, offers show-offer, continue and close commands, and reports continue and close through
 * events.
 */
using System;
using System.Windows.Input;
using Monetization.Services;

namespace Monetization.ViewModels
{
    public interface IPaidFunctionalityAttentionPopupViewModel
    {
        IPaidFunctionalityAttentionPopupTextProvider TextProvider { get; }

        IPaidFunctionalityAttentionPopupThumbnailProvider ThumbnailProvider { get; }

        PaidFunctionalityAttentionPopupStartupLocation StartupLocation { get; }

        event Action ContinueButtonClicked;

        event Action CloseButtonClicked;

        ICommand ShowOfferCommand { get; }

        ICommand ContinueCommand { get; }

        ICommand CloseCommand { get; }
    }
}
