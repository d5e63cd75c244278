// Stand-in for the licence server. It has issued no keys, so it refuses every key it is asked
// about: no key passes. Text typed in place of a key that holds an '@' is reported as an e-mail
// address. A full check (not while typing) that refuses a key raises LicenseInvalid, as the server
// does for a key the application holds and the server no longer accepts.
using System;
using Common.Tools;
using Common.Tools.License;

namespace Stubs
{
    public class LicenseServer : ILicenseChecker
    {
        public event EventHandler LicenseInvalid;

        public KeyValidationResult CheckKey(string key, bool isTypingInProgress = false, bool isMega = false)
        {
            var isMail = key != null && key.Contains("@");

            if (!isTypingInProgress && !string.IsNullOrEmpty(key))
                LicenseInvalid?.Invoke(this, EventArgs.Empty);

            return new KeyValidationResult(false, isMail, key, false, false, false);
        }
    }
}
