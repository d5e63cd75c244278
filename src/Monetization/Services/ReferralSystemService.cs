/*
 * Opens the referral page in the current culture's language. It fills a two-letter language code
 * into a URL template and hands the resulting Uri to the URL opener.
 */
using System;
using System.Globalization;
using Common.Tools.Web;

namespace Monetization.Services
{
    public class ReferralSystemService : IReferralSystemService
    {
        private const string FreeKeyPageUrlBase = "https://www.vendor.example/{0}/refer_friend/";
        private readonly IUrlOpener _urlOpener;
        private readonly CultureInfo _cultureInfo;

        public ReferralSystemService(IUrlOpener urlOpener, CultureInfo cultureInfo)
        {
            _urlOpener = urlOpener;
            _cultureInfo = cultureInfo;
        }

        public void NavigateToReferralPage()
        {
            // Japanese gets a different code in the URL: the culture "ja" yields "jp", while a
            // code such as "de" is used unchanged.
            var urlLanguageCode = _cultureInfo.TwoLetterISOLanguageName == "ja" ? "jp" : _cultureInfo.TwoLetterISOLanguageName;
            
            _urlOpener.OpenUrl(new Uri(string.Format(FreeKeyPageUrlBase, urlLanguageCode)));
        }
    }
}
