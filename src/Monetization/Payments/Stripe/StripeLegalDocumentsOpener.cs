using System;
using Common.Tools.Web;

namespace Monetization.Payments.Stripe
{
    /// <summary>
    /// Opens the legal documents the card checkout links to in the browser.
    /// </summary>
    public class StripeLegalDocumentsOpener
    {
        private const string TermsOfUseUrl = "https://www.vendor.example/terms-of-use/";

        private readonly IUrlOpener _urlOpener;

        public StripeLegalDocumentsOpener(IUrlOpener urlOpener)
        {
            _urlOpener = urlOpener;
        }

        public void OpenTermsOfUse()
        {
            _urlOpener.OpenUrl(new Uri(TermsOfUseUrl));
        }
    }
}
