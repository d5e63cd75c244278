using System;

namespace Common.Tools.License
{
    /// <summary>
    /// Asks the licence server for its verdict on a key.
    /// </summary>
    public interface ILicenseChecker
    {
        /// <param name="key">The key as typed or as stored; may be null when no key was stored.</param>
        /// <param name="isTypingInProgress">true while the user is still typing the key.</param>
        /// <param name="isMega">true when the key is checked for the mega pack.</param>
        KeyValidationResult CheckKey(string key, bool isTypingInProgress = false, bool isMega = false);

        /// <summary>
        /// Raised when the licence server no longer accepts the key the application holds.
        /// </summary>
        event EventHandler LicenseInvalid;
    }
}
