// Stand-in for the host's e-mail check (IEmailValidator): one '@' with a name before it and a
// dotted domain after it, no spaces.
using System.Text.RegularExpressions;
using Common.Tools.Utils;

namespace Stubs
{
    public class HostEmailValidator : IEmailValidator
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s.]+(\.[^@\s.]+)+$");

        public bool IsEmailValid(string email)
        {
            return email != null && EmailPattern.IsMatch(email);
        }
    }
}
