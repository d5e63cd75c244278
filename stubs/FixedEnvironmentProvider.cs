// Stand-in for the host's build environment (IEnvironmentProvider): answers the environment it was
// created with.
using Common.Tools;

namespace Stubs
{
    public class FixedEnvironmentProvider : IEnvironmentProvider
    {
        private readonly ApplicationEnvironment _environment;

        public FixedEnvironmentProvider(ApplicationEnvironment environment)
        {
            _environment = environment;
        }

        public ApplicationEnvironment GetEnvironment()
        {
            return _environment;
        }
    }
}
