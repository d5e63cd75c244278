// Stand-in for the host application's licence-key store (one pack's key in its settings): holds
// the key in memory; a key stored earlier can be given to the constructor.
using Monetization.Services;

namespace Stubs
{
    public class LicenseKeyStore : ILicenseStorage
    {
        private string _key;

        public LicenseKeyStore(string key = null)
        {
            _key = key;
        }

        public void Save(string key)
        {
            _key = key;
        }

        public void Delete()
        {
            _key = null;
        }

        public string Read()
        {
            return _key;
        }
    }
}
