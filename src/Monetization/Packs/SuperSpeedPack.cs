/*
 * Super speed pack; it only forwards its storage and checker to BasePack, which does all the work.
 */
namespace Monetization.Packs
{
    using Common.Tools.License;
    using Monetization.Services;
    using Analytics;

    public class SuperSpeedPack : BasePack
    {
        public SuperSpeedPack(ILicenseStorage licenseStorage, ILicenseChecker licenseChecker) : base(licenseStorage, licenseChecker) { }
    }
}
