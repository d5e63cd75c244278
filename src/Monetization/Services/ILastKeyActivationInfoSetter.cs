/*
 * Records the latest key activation time. It takes no argument, so the time comes from the
 * implementation.
 */
namespace Monetization.Services
{
    public interface ILastKeyActivationInfoSetter
    {
        void SetLastKeyActivationTime();
    }
}
