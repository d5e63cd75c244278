/*
 * Navigates to the referral page; it takes no arguments and returns nothing.
 */
namespace Monetization.Services
{
    public interface IReferralSystemService
    {
        void NavigateToReferralPage();
    }
}
