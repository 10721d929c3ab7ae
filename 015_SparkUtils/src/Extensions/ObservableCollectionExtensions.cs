/*
 * Builds ObservableCollection instances from sequences and edits them in place. Items are removed
 * by predicate, and sorting uses Move calls, so bound views see individual changes rather than a
 * full reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Spark.Utils.Extensions
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Items are added one at a time in enumeration order.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> coll)
        {
            var c = new ObservableCollection<T>();
            foreach (var e in coll)
            {
                c.Add(e);
            }

            return c;
        }

        public static ObservableCollection<TDest> ToObservableCollection<TDest, TSource>(this IEnumerable<TSource> coll, Func<TSource, TDest> converter)
        {
            var c = new ObservableCollection<TDest>();
            foreach (var e in coll)
            {
                c.Add(converter(e));
            }

            return c;
        }
        /// <summary>
        /// Matches are copied into a list first because removing items while Where is still
        /// enumerating the collection would throw. Each duplicate appears in that list, so every
        /// occurrence is removed, and the count returned includes them all.
        /// </summary>
        public static int Remove<T>(this ObservableCollection<T> coll, Func<T, bool> condition)
        {
            var itemsToRemove = coll.Where(condition).ToList();

            foreach (var itemToRemove in itemsToRemove)
            {
                coll.Remove(itemToRemove);
            }

            return itemsToRemove.Count;
        }

        /// <summary>
        /// Sorts a copy with List.Sort, which is not stable, then moves each item into place. For
        /// [b, a, c], the sorted list is [a, b, c]; step i = 0 moves index 1 to 0, and later steps
        /// move items onto the positions they already hold.
        /// </summary>
        public static void Sort<T>(this ObservableCollection<T> collection, Comparison<T> comparison)
        {
            var sortableList = new List<T>(collection);
            sortableList.Sort(comparison);

            for (var i = 0; i < sortableList.Count; i++)
            {
                collection.Move(collection.IndexOf(sortableList[i]), i);
            }
        }
        
    }
}
