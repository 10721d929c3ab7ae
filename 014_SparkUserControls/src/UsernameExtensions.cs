using System.Linq;

namespace Spark.UserControls
{
    public static class UsernameExtensions
    {
        /// <summary>
        /// The characters a user name may not hold: those account names exclude (" / \ [ ] : ; | = , + * ? &lt; &gt;) and control characters.
        /// </summary>
        private static readonly char[] INVALID_USERNAME_CHARS = { '"', '/', '\\', '[', ']', ':', ';', '|', '=', ',', '+', '*', '?', '<', '>' };

        public static bool ContainsInvalidUsernameChars(this string value)
        {
            return value != null && (value.IndexOfAny(INVALID_USERNAME_CHARS) >= 0 || value.Any(char.IsControl));
        }
    }
}
