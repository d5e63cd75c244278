/*
 * Returns a new TrayOfferPopupViewModel on every call, so instances share no state.
 */
namespace Monetization.ViewModels
{
    public class TrayOfferPopupViewModelFactory : ITrayOfferPopupViewModelFactory
    {
        public ITrayOfferPopupViewModel CreateInstance()
        {
            return new TrayOfferPopupViewModel();
        }
    }
}
