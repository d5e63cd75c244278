/*
 * Receives offer display events: the user opened or closed the offer, or the countdown finished.
 */
namespace Monetization.Wizards.RemoveBranding
{
    public interface IRbShowLogic
    {
        void UserClosedOffer();

        void UserOpenOffer();

        void CountDownFinished();
    }
}
