/*
 * Dictionary form of the change-tracking contract, which reports added, removed and changed pairs
 * and can add many pairs at once.
 */
using System.Collections.Generic;

namespace Spark.Utils.Entity
{
	public interface IChangeTrackingDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IChangeTrackingEntity
	{
		void AddRange(IEnumerable<KeyValuePair<TKey, TValue>> collection);

		IEnumerable<KeyValuePair<TKey, TValue>> Added { get; }
		IEnumerable<KeyValuePair<TKey, TValue>> Removed { get; }
		IEnumerable<KeyValuePair<TKey, TValue>> Changed { get; }
	}

}
