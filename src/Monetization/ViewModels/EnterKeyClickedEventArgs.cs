/*
 * Event data holding the key string exactly as it was given to the constructor.
 */
using System;

namespace Monetization.ViewModels
{
    public class EnterKeyClickedEventArgs : EventArgs
    {
        public EnterKeyClickedEventArgs(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
