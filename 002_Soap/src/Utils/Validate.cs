using System.Text.RegularExpressions;

namespace Soap.Utils
{
    /// <summary>
    /// Checks of what the sign-in views take from the user before it goes to the sign-in service.
    /// </summary>
    public static class Validate
    {
        private const int MinimumPasswordLength = 8;

        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        public static bool IsEmailValid(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && EmailPattern.IsMatch(email.Trim());
        }

        /// <summary>
        /// A password is text without white space.
        /// </summary>
        public static bool IsPasswordValid(string password)
        {
            return !string.IsNullOrEmpty(password) && !Regex.IsMatch(password, @"\s");
        }

        /// <summary>
        /// False when the password is shorter than the minimum (the sign-in views warn on false).
        /// </summary>
        public static bool IsPasswordTooShort(string password)
        {
            return (password?.Length ?? 0) >= MinimumPasswordLength;
        }
    }
}
