// Stand-in for the remote settings with their local cache (IAutonomousRemoteSettings): gives the
// settings text (the prices JSON) handed to it.
using Common.Tools.AutonomousRemoteSettings;

namespace Stubs
{
    public class RemoteSettingsFromJson : IAutonomousRemoteSettings
    {
        public RemoteSettingsFromJson(string settings)
        {
            Settings = settings;
        }

        public string Settings { get; }
    }
}
