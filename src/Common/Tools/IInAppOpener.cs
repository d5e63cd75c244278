using Monetization.Payments;

namespace Common.Tools
{
    /// <summary>
    /// Opens a payment link inside the application instead of the default browser.
    /// </summary>
    public interface IInAppOpener
    {
        void OpenInApp(string link, PackType pack, OfferType type);
    }
}
