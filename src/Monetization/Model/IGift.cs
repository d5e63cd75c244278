/*
 * A gift that is claimed through Obtain and reports through IsObtained whether it has been
 * claimed.
 */
namespace Monetization.Model
{
    public interface IGift
    {
        void Obtain();

        bool IsObtained { get; }
    }
}
