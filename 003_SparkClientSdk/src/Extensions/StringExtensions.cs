/*
 * Keeps only letters, digits and dots, so " v 1.2-beta " becomes "v1.2beta"; a null value throws
 * NullReferenceException at Trim.
 */
using System.Linq;

namespace Spark.Client.Sdk.Extensions
{
    internal static class StringExtensions
    {
        public static string TrimAllWhiteSpaces(this string value)
        {
            string result = new string(value.Trim()
                                            .Where(c => char.IsLetterOrDigit(c) || (c == '.'))
                                            .ToArray());

            return (result);
        }
    }
}
