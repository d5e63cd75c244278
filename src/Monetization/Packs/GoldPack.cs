/*
 * Gold pack with no behavior of its own; all license handling comes from BasePack.
 */
namespace Monetization.Packs
{
    using Monetization.Services;
    using Common.Tools.License;

    public class GoldPack : BasePack
    {
        public GoldPack(ILicenseStorage licenseStorage, ILicenseChecker licenseChecker) : base(licenseStorage, licenseChecker) { }
    }
}
