/*
 * Subtitles pack; a bare subclass whose license behavior is entirely BasePack's.
 */
namespace Monetization.Packs
{
    using Common.Tools.License;
    using Monetization.Services;

    public class SubtitlesPack : BasePack
    {
        public SubtitlesPack(ILicenseStorage licenseStorage, ILicenseChecker licenseChecker) : base(licenseStorage, licenseChecker) { }
    }
}
