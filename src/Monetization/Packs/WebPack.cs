/*
 * Web pack; adds nothing to BasePack's license storage and activation.
 */
using Common.Tools.License;
using Monetization.Services;

namespace Monetization.Packs
{
    public class WebPack : BasePack
    {
        public WebPack(ILicenseStorage licenseStorage, ILicenseChecker licenseChecker) : base(licenseStorage, licenseChecker)
        {}
    }
}
