/*
 * A pack activated by key; the Activated event passes the pack itself.
 */
using System;

namespace Monetization.Packs
{
    public interface IPack
    {
        void Activate(string key);
        bool IsInstalled { get; }
        ILicense GetLicense();
        event Action<IPack> Activated;
    }
}
