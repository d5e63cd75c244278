// Stand-in for the host application's short name (IApplicationShortNameProvider), e.g. "FVD":
// answers the name it was created with.
using Monetization.Services;

namespace Stubs
{
    public class HostApplicationShortName : IApplicationShortNameProvider
    {
        private readonly string _name;

        public HostApplicationShortName(string name)
        {
            _name = name;
        }

        public string GetApplicationShortName()
        {
            return _name;
        }
    }
}
