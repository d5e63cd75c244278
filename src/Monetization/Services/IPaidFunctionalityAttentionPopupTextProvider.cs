/*
 * Supplies the attention popup's header and subheader, and the texts of its two action buttons,
 * with and without logo.
 */
namespace Monetization.Services
{
    public interface IPaidFunctionalityAttentionPopupTextProvider
    {
        string Header { get; }
        string Subheader { get; }
        string ActionWithLogoButtonText { get; }
        string ActionWithoutLogoButtonText { get; }
    }
}
