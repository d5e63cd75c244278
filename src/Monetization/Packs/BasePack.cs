/*
 * Holds one pack's license. The constructor reads the stored key and validates it. Activate
 * validates a new key and stores it only when it is usable. A LicenseInvalid event from the
 * checker deletes the stored key.
 */
namespace Monetization.Packs
{
    using Common.Tools.License;
    using Monetization.Services;
    using System;

    public class BasePack : IPack
    {
        private ILicense _license;
        private readonly ILicenseStorage _licenseStorage;
        private readonly ILicenseChecker _licenseChecker;
        /// <summary>
        /// Set when a non-empty key was read at startup or a key was saved by Activate. IsInstalled
        /// relies on it, because _license is never null after the constructor, even for an empty
        /// key.
        /// </summary>
        private bool _licenseSaved;

        public BasePack(ILicenseStorage licenseStorage, ILicenseChecker licenseChecker)
        {
            _licenseStorage = licenseStorage;
            _licenseChecker = licenseChecker;

            var savedKey = _licenseStorage.Read();
            if (!string.IsNullOrEmpty(savedKey))
                _licenseSaved = true;

            licenseChecker.LicenseInvalid += OnLicenseInvalid;
            _license = new License(licenseChecker, savedKey);
        }

        private void OnLicenseInvalid(object sender, EventArgs e)
        {
            _licenseStorage.Delete();
        }

        public void Activate(string key)
        {
            if (IsInstalled)
                throw new InvalidOperationException("Pack already installed");
            
            var license = new License(_licenseChecker, key);
            // A key that fails any check is not saved or kept, Activated is not raised, and no
            // exception reports the failure.
            if (license.CanBeUsedOnThisPc)
            {
                _licenseStorage.Save(license.Key);
                _license = license;
                _licenseSaved = true;

                Activated?.Invoke(this);
            }
        }

        /// <summary>
        /// All three must hold. For example, a stored key that is now blacklisted leaves
        /// IsInstalled false, so Activate can be called again.
        /// </summary>
        public bool IsInstalled { get { return _license != null && _licenseSaved && _license.CanBeUsedOnThisPc; } }
        public ILicense GetLicense()
        {
            return _license;
        }

        public event Action<IPack> Activated;
    }
}
