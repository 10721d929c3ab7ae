/*
 * LINQ-style helpers: ForEach runs an action on each item right away and returns the same
 * sequence, and None is the negation of Any.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spark.Client.Sdk.Extensions
{
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// Runs at call time, unlike deferred LINQ operators. The returned sequence is the input
        /// itself, so enumerating it again enumerates the source again.
        /// </summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> list, Action<T> action)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            foreach (T item in list)
            {
                action(item);
            }

            return (list);
        }

        public static bool None<T>(this IEnumerable<T> source)
        {
            return (false == source.Any());
        }

        /// <summary>
        /// True for an empty source, since Any(predicate) is then false.
        /// </summary>
        public static bool None<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return (false == source.Any(predicate));
        }
    }
}
