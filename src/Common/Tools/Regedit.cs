/*
 * Opens sessions on one registry key under HKEY_CURRENT_USER. Each session holds the RegistryKey
 * it was given and disposes it. A read-only session on a missing key still answers reads with
 * their defaults.
 */
using System;
using Microsoft.Win32;

namespace Common.Tools
{
    /// <summary>
    /// <see cref="IRegedit"/> over a key under HKEY_CURRENT_USER.
    /// </summary>
    public class Regedit : IRegedit
    {
        private readonly string _keyPath;

        public Regedit(string keyPath)
        {
            _keyPath = keyPath;
        }

        /// <summary>
        /// OpenSubKey returns null for a missing key, and the session then treats every value as
        /// absent.
        /// </summary>
        public IRegeditSession OpenReadonlySession()
        {
            return new RegeditSession(Registry.CurrentUser.OpenSubKey(_keyPath, false));
        }

        public IRegeditSession OpenSession()
        {
            return new RegeditSession(Registry.CurrentUser.CreateSubKey(_keyPath));
        }

        private class RegeditSession : IRegeditSession
        {
            private readonly RegistryKey _key;

            public RegeditSession(RegistryKey key)
            {
                _key = key;
            }

            public T GetValue<T>(string name, T defaultValue)
            {
                var value = _key?.GetValue(name);
                // A found value is converted to T, so a stored string "5" read as int returns 5.
                return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T));
            }

            public bool KeyExists(string name)
            {
                return _key?.GetValue(name) != null;
            }

            public void SetValue<T>(string name, T value)
            {
                _key.SetValue(name, value);
            }

            public void Dispose()
            {
                _key?.Dispose();
            }
        }
    }
}
