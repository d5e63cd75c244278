/*
 * Answers a compatibility check with a boolean.
 */
namespace Monetization.Services
{
    public interface ICompatibilityChecker
    {
        bool IsCompatible();
    }
}
