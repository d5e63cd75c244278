/*
 * Mega pack with no members of its own; license loading, activation and installed state are
 * inherited from BasePack.
 */
namespace Monetization.Packs
{
    using Monetization.Services;
    using Common.Tools.License;
    using Analytics;

    public class MegaPack : BasePack
    {
        public MegaPack(ILicenseStorage licenseStorage, ILicenseChecker licenseChecker) : base(licenseStorage, licenseChecker) { }
    }
}
