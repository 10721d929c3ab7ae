using System;
using System.Collections.Generic;

namespace Spark.Utils.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>Runs the action on each item with its position in the sequence.</summary>
        public static void ForEachIndexed<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            var index = 0;
            foreach (var item in source)
            {
                action(item, index++);
            }
        }
    }
}
