/*
 * Puts a SortedDictionary behind the base in every constructor, so keys are kept in comparer
 * order, and refuses adding many entries at once.
 */
namespace Spark.Utils.Collections
{
	using System;
	using System.Collections.Generic;

	public class ObservableSortedDictionary<TKey, TValue> : ObservableDictionary<TKey, TValue>
	{
		public ObservableSortedDictionary()
		{
			_Dictionary = new SortedDictionary<TKey, TValue>();
		}

		public ObservableSortedDictionary(IDictionary<TKey, TValue> dictionary)
		{
			// Copying throws if two source keys compare equal.
			_Dictionary = new SortedDictionary<TKey, TValue>(dictionary);
		}

		public ObservableSortedDictionary(IComparer<TKey> comparer)
		{
			_Dictionary = new SortedDictionary<TKey, TValue>(comparer);
		}

		public ObservableSortedDictionary(IDictionary<TKey, TValue> dictionary, IComparer<TKey> comparer)
		{
			_Dictionary = new SortedDictionary<TKey, TValue>(dictionary, comparer);
		}

		public override void AddRange(IDictionary<TKey, TValue> items)
		{
			// Always throws, whatever is passed.
			throw new NotSupportedException();
		}
	}
}
