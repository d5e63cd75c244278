/*
 * License checks for a pack key: validity, expiry, blacklisting, activation on another PC and
 * whether this PC may use it.
 */
namespace Monetization.Packs
{
    public interface ILicense
    {
        bool IsKeyValid();
        bool IsKeyExpired();
        bool IsKeyBlacklisted();
        bool IsKeyActivatedOnAnotherPC();
        string Key { get; }
        bool CanBeUsedOnThisPc { get; }    
    }
}
