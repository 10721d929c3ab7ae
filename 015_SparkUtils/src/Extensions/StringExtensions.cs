/*
 * String helpers: case-insensitive equality, address/host name matching, directory name
 * characters and XML escaping.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;

namespace Spark.Utils.Extensions
{
    public static class StringExtensions
    {
        private static readonly Regex IP_ADDRESS_REGEX = new Regex(
            @"^(25[0-5]|2[0-4][0-9]|1[0-9]{2}|[1-9]?[0-9])(\.(25[0-5]|2[0-4][0-9]|1[0-9]{2}|[1-9]?[0-9])){3}$",
            RegexOptions.CultureInvariant);

        private static readonly Regex HOSTNAME_REGEX = new Regex(
            @"^[a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?$",
            RegexOptions.CultureInvariant);

        private static readonly Regex FQDN_REGEX = new Regex(
            @"^(?=.{1,253}$)([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.?$",
            RegexOptions.CultureInvariant);

        /// <summary>
        /// Characters a directory name may not hold on Windows, together with those of this
        /// platform.
        /// </summary>
        private static readonly char[] DIRECTORY_INVALID_CHARS = "<>:\"/\\|?*"
            .Concat(Enumerable.Range(0, 32).Select(i => (char)i))
            .Concat(Path.GetInvalidFileNameChars())
            .Distinct()
            .ToArray();

        public static bool IgnoreCaseEquals(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Matches a dotted-quad IPv4 address (e.g. 192.168.0.10).
        /// </summary>
        public static Match MatchIpAddress(this string value)
        {
            return IP_ADDRESS_REGEX.Match(value ?? string.Empty);
        }

        /// <summary>
        /// Matches a single host name label (RFC 1123), e.g. "server-01".
        /// </summary>
        public static Match MatchHostname(this string value)
        {
            return HOSTNAME_REGEX.Match(value ?? string.Empty);
        }

        /// <summary>
        /// Matches a dotted domain name whose last label starts with a letter, e.g. "nvr.example.com".
        /// </summary>
        public static Match MatchFullyQualifiedDomainName(this string value)
        {
            return FQDN_REGEX.Match(value ?? string.Empty);
        }

        public static bool ContainsDirectoryInvalidChars(this string value)
        {
            return value != null && value.IndexOfAny(DIRECTORY_INVALID_CHARS) >= 0;
        }

        public static string ReplaceDirectoryInvalidChars(this string value, char replacement)
        {
            if (value == null)
            {
                return null;
            }
            var chars = value.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (DIRECTORY_INVALID_CHARS.Contains(chars[i]))
                {
                    chars[i] = replacement;
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// Replaces &lt; &gt; &amp; &quot; and &apos; with their XML entities.
        /// </summary>
        public static string EscapeXmlCharacters(this string value)
        {
            return SecurityElement.Escape(value);
        }
    }
}
