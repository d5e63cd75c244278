using System.Configuration;

namespace Toggling
{
    /// <summary>
    /// Feature toggles of the host application build. A toggle is on when the host's appSettings
    /// hold "true" under the toggle's class name; it is off otherwise.
    /// </summary>
    public static class Configuration
    {
        public static bool IsEnabled<T>()
        {
            return bool.TryParse(ConfigurationManager.AppSettings[typeof(T).Name], out var isEnabled) && isEnabled;
        }
    }
}
