/*
 * Key lookup on top of the read-only collection, exposing keys, values, membership tests and a
 * get-only indexer, with no member that modifies it.
 */
using System.Collections.Generic;

namespace Spark.Utils.Collections
{
    public interface IReadOnlyDictionary<TKey, TValue> : IReadOnlyCollection<KeyValuePair<TKey, TValue>>
    {
        ICollection<TKey> Keys { get; }
        ICollection<TValue> Values { get; }
        bool ContainsKey(TKey key);
        bool TryGetValue(TKey key, out TValue value);
        TValue this[TKey key] { get; }
    }
}
