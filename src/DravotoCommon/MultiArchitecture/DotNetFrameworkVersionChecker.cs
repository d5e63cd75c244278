using Microsoft.Win32;

namespace DravotoCommon.MultiArchitecture
{
    /// <summary>
    /// Reads the Release value that .NET Framework 4.5 and later write under the v4 Full setup key.
    /// The key is read on each call.
    /// </summary>
    public class DotNetFrameworkVersionChecker : IDotNetFrameworkVersionChecker
    {
        private const string FullSetupKeyPath = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
        /// <summary>
        /// The Release value of .NET Framework 4.5, the lowest 4.5 or later writes.
        /// </summary>
        private const int Version45Release = 378389;

        public static DotNetFrameworkVersionChecker Instance { get; } = new DotNetFrameworkVersionChecker();

        private DotNetFrameworkVersionChecker()
        {
        }

        public bool IsVersion45OrHigherInstalled
        {
            get
            {
                using (var key = Registry.LocalMachine.OpenSubKey(FullSetupKeyPath))
                {
                    return key?.GetValue("Release") is int release && release >= Version45Release;
                }
            }
        }
    }
}
