/*
 * Sends analytics for the paid-functionality attention popup: shown, closed, remove-branding click
 * and continue click.
 */
namespace Monetization.Services
{
    public interface IPaidFunctionalityAttentionPopupAnalyticsSender
    {
        void SendShowPopupEvent();
        void SendClosePopupEvent();
        void SendRemoveBrandingClickEvent();
        void SendContinueClickEvent();
    }
}
