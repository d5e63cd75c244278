/*
 * Saves, reads and deletes a single license key string.
 */
namespace Monetization.Services
{
    public interface ILicenseStorage
    {
        void Save(string key);
        void Delete();
        string Read();
    }
}
