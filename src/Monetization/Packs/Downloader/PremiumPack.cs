/*
 * Premium pack that adds nothing to BasePack, passing the license storage and checker straight
 * through.
 */
using Common.Tools.License;
using Monetization.Services;

namespace Monetization.Packs.Downloader
{
    public class PremiumPack : BasePack
    {
        public PremiumPack(ILicenseStorage licenseStorage, ILicenseChecker licenseChecker) : base(licenseStorage, licenseChecker)
        {
        }
    }
}
