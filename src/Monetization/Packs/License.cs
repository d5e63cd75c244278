/*
 * Wraps one validation of a key. The constructor asks the checker once, and every query reads that
 * stored result, so a License never re-checks its key. CanBeUsedOnThisPc needs a valid key that is
 * not blacklisted, not activated on another PC and not expired.
 */
using Common.Tools.License;

namespace Monetization.Packs
{
    public class License : ILicense
    {
        private readonly Common.Tools.KeyValidationResult _keyValidationResult;

        public License(ILicenseChecker licenseChecker, string key)
        {
            _keyValidationResult = licenseChecker.CheckKey(key, true);
            Key = key;
        }

        public bool IsKeyValid()
        {
            return _keyValidationResult.IsKeyValid;
        }

        public bool IsKeyExpired()
        {
            return _keyValidationResult.IsKeyExpired;
        }

        public bool IsKeyBlacklisted()
        {
            return _keyValidationResult.IsKeyBlackListed;
        }

        public bool IsKeyActivatedOnAnotherPC()
        {
            return _keyValidationResult.IsKeyActivatedOnOtherPc;
        }

        public string Key { get; }

        public bool CanBeUsedOnThisPc
        {
            get { return IsKeyValid() && !IsKeyBlacklisted() && !IsKeyActivatedOnAnotherPC() && !IsKeyExpired(); }
        }
    }
}
