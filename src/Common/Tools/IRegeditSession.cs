using System;

namespace Common.Tools
{
    /// <summary>
    /// An open registry key; disposing it closes the key.
    /// </summary>
    public interface IRegeditSession : IDisposable
    {
        T GetValue<T>(string name, T defaultValue);
        bool KeyExists(string name);
        void SetValue<T>(string name, T value);
    }
}
