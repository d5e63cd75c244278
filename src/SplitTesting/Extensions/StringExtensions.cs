/*
 * String helpers used by the split-test service. The second one accepts only digits, letters a–z
 * in either case, underscore, slash and backslash, and an empty string passes.
 */
using System.Linq;

namespace SplitTesting.Extensions
{
    public static class StringExtensions
    {
        public static string LowerizeFirstLetter(this string inputString) =>
            inputString.Substring(0, 1).ToLower() + inputString.Substring(1, inputString.Length - 1);

        public static bool ContainsOnlyAllowedCharacters(this string inputString)
        {
            const string allowedChars = "0123456789abcdefghijklmnopqrstuvwxyz_/\\";
            return inputString.All(x => allowedChars.IndexOf(x.ToString(), System.StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
