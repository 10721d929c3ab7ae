/*
 * Builds one Predicate from many: Or is true when any input is true, And only when all are. Each
 * combined predicate runs its inputs in order at call time and stops at the first one that decides
 * the result, so later predicates are skipped. The array overloads capture the array itself, and
 * the sequence overloads enumerate the sequence again on every call.
 */
namespace Spark.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    public static class PredicateHelper
    {
        /// <summary>
        /// Joins different predicates using the OR logical operator.
        /// </summary>
        /// <typeparam name="T">The type of the predicate parameter.</typeparam>
        /// <param name="predicates">The predicates to be joined.</param>
        /// <returns>A joined predicate using the OR logical operator.</returns>
        public static Predicate<T> Or<T>(params Predicate<T>[] predicates)
        {
            // With no inputs, Or is always false. For example, Or(x => x > 5, x => x < 0) returns
            // false for 3 after running both, but for 7 it stops after the first. A null array
            // fails only when the combined predicate is called.
            return item =>
            {
                foreach (var predicate in predicates)
                {
                    if (predicate(item))
                    {
                        return true;
                    }
                }

                return false;
            };
        }

        /// <summary>
        /// Joins different predicates using the OR logical operator.
        /// </summary>
        /// <typeparam name="T">The type of the predicate parameter.</typeparam>
        /// <param name="predicates">The predicates to be joined.</param>
        /// <returns>A joined predicate using the OR logical operator.</returns>
        public static Predicate<T> Or<T>(IEnumerable<Predicate<T>> predicates)
        {
            // The sequence is enumerated afresh on each call, so items added to a list after Or
            // was built take part, and a lazy query is re-run every time.
            return item =>
            {
                foreach (var predicate in predicates)
                {
                    if (predicate(item))
                    {
                        return true;
                    }
                }

                return false;
            };
        }

        /// <summary>
        /// Joins different predicates using the AND logical operator.
        /// </summary>
        /// <typeparam name="T">The type of the predicate parameter.</typeparam>
        /// <param name="predicates">The predicates to be joined.</param>
        /// <returns>A joined predicate using the AND logical operator.</returns>
        public static Predicate<T> And<T>(params Predicate<T>[] predicates)
        {
            // With no inputs, And is always true. The first false stops evaluation, so a later
            // predicate can rely on earlier ones having held, such as a null check placed before a
            // property test.
            return item =>
            {
                foreach (var predicate in predicates)
                {
                    if (!predicate(item))
                    {
                        return false;
                    }
                }

                return true;
            };
        }

        /// <summary>
        /// Joins different predicates using the AND logical operator.
        /// </summary>
        /// <typeparam name="T">The type of the predicate parameter.</typeparam>
        /// <param name="predicates">The predicates to be joined.</param>
        /// <returns>A joined predicate using the AND logical operator.</returns>
        public static Predicate<T> And<T>(IEnumerable<Predicate<T>> predicates)
        {
            // As with the sequence overload of Or, the sequence is re-enumerated on each call.
            return item =>
            {
                foreach (var predicate in predicates)
                {
                    if (!predicate(item))
                    {
                        return false;
                    }
                }
                
                return true;
            };
        }
    }
}
