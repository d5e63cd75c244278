using System;

namespace Monetization.Packs
{
    /// <summary>
    /// Carries the licence key typed, accepted or already installed.
    /// </summary>
    public class KeyChangedEventArgs : EventArgs
    {
        public KeyChangedEventArgs(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
