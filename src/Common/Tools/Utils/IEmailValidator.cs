/*
 * Decides whether a string counts as a valid email address.
 */
namespace Common.Tools.Utils
{
    public interface IEmailValidator
    {
        bool IsEmailValid(string email);
    }
}
