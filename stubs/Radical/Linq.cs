// Stand-in for Topics.Radical's Linq helpers: ForEach, Distinct by key, None, AsReadOnly, MinBy, MaxBy and the member name of a property expression.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

namespace Topics.Radical.Linq
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source.ToList())
            {
                action(item);
            }
        }

        /// <summary>
        /// The first item of each key, in source order.
        /// </summary>
        public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            return source.GroupBy(keySelector).Select(g => g.First());
        }

        public static bool None<T>(this IEnumerable<T> source)
        {
            return !source.Any();
        }

        public static bool None<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return !source.Any(predicate);
        }

        public static ReadOnlyCollection<T> AsReadOnly<T>(this IEnumerable<T> source)
        {
            return new ReadOnlyCollection<T>(source.ToList());
        }

        /// <summary>
        /// The first item whose key is the smallest; an empty source throws.
        /// </summary>
        public static T MaxBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var comparer = Comparer<TKey>.Default;
            return source.MinBy(keySelector, (a, b) => comparer.Compare(b, a));
        }

        private static T MinBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector, Comparison<TKey> compare)
        {
            using (var e = source.GetEnumerator())
            {
                if (!e.MoveNext()) throw new InvalidOperationException("Sequence contains no elements");
                T min = e.Current;
                TKey minKey = keySelector(min);
                while (e.MoveNext())
                {
                    TKey key = keySelector(e.Current);
                    if (compare(key, minKey) < 0)
                    {
                        min = e.Current;
                        minKey = key;
                    }
                }
                return min;
            }
        }

        public static T MinBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var comparer = Comparer<TKey>.Default;
            using (var e = source.GetEnumerator())
            {
                if (!e.MoveNext()) throw new InvalidOperationException("Sequence contains no elements");
                T min = e.Current;
                TKey minKey = keySelector(min);
                while (e.MoveNext())
                {
                    TKey key = keySelector(e.Current);
                    if (comparer.Compare(key, minKey) < 0)
                    {
                        min = e.Current;
                        minKey = key;
                    }
                }
                return min;
            }
        }
    }

    public static class ExpressionExtensions
    {
        public static string GetMemberName(this LambdaExpression expression)
        {
            var body = expression.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }

            var member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression does not name a property or field.", "expression");
            }

            return member.Member.Name;
        }
    }
}
