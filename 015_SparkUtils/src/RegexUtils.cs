/*
 * Joins regular expression strings into one alternation, so a single pattern matches any of them.
 */
namespace Spark.Utils
{
    using System.Linq;

    /// <summary>
    /// Provides utilities for regular expressions.
    /// </summary>
    public static class RegexUtils
    {
        /// <summary>
        /// Combines multiple regular expressions on calse (or).
        /// </summary>
        /// <param name="expressions">Regular expression to be joined.</param>
        /// <returns>Returns a new single regular expression combining the presented regular expressions.</returns>
        /// <remarks>[1:n]
        /// e.g. ==> Usage of the method RegexUtils.OrAggregate(".*.exe", ".*.dll") will produces ".*.exe|.*.dll" 
        /// </remarks>
        public static string OrAggregate(params string[] expressions)
        {
            // No expressions gives an empty pattern, which as a regex matches every input.
            if (expressions.Length == 0)
            {
                return string.Empty;
            }

            if (expressions.Length == 1)
            {
                return expressions[0];
            }

            // Parts are joined without added grouping, and | binds loosest, so anchors stay with
            // their own part: "^a" and "b$" give "^a|b$", matching a at the start or b at the end.
            return expressions.Aggregate((total, next) => total + '|' + next);
        }
    }
}
