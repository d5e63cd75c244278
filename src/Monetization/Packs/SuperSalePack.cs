/*
 * Super sale pack with no behavior of its own; BasePack supplies all license handling and
 * activation.
 */
namespace Monetization.Packs
{
    using Monetization.Services;
    using Common.Tools.License;
    using Analytics;

    public class SuperSalePack : BasePack
    {
        public SuperSalePack(ILicenseStorage licenseStorage, ILicenseChecker licenseChecker) : base(licenseStorage, licenseChecker) { }
    }
}
