/*
 * Keeps a committed dictionary next to three pending sets of added, removed and changed entries,
 * and answers reads by laying the pending sets over the committed one. Add, Remove, Clear and the
 * indexer setter only touch the pending sets. AcceptChanges folds them into the committed store,
 * and DiscardChanges drops them. Lookups check removed first, then added, then changed, then
 * storage, so a removed key hides its committed value. A freshly added key never shares a key with
 * storage, which keeps Count a plain sum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Topics.Radical.Linq;

namespace Spark.Utils.Entity
{
    public class ChangeTrackingDictionary<TKey, TValue> : IChangeTrackingDictionary<TKey, TValue>
    {
        /// <summary>
        /// Committed entries as of the last AcceptChanges; only AcceptChanges writes to it after
        /// construction.
        /// </summary>
        protected IDictionary<TKey, TValue> storage;

        /// <summary>
        /// Keys not present in storage; a re-added removed key goes to changed instead.
        /// </summary>
        protected IDictionary<TKey, TValue> added;
        /// <summary>
        /// Storage keys hidden until the next accept or discard, each with its value at removal
        /// time.
        /// </summary>
        protected IDictionary<TKey, TValue> removed;
        /// <summary>
        /// Storage keys whose pending value differs from storage; the setter drops entries that
        /// return to the committed value.
        /// </summary>
        protected IDictionary<TKey, TValue> changed;

        /// <summary>
        /// Crea una nuova istanza vuota del dizionario per il tracking delle modifiche.
        /// </summary>
        public ChangeTrackingDictionary()
        {
            storage = new Dictionary<TKey, TValue>();

            added = new Dictionary<TKey, TValue>();
            removed = new Dictionary<TKey, TValue>();
            changed = new Dictionary<TKey, TValue>();

            IsRemoved = false;
        }

        /// <summary>
        /// Agignia il contenuto della colezione fornita, la tiene
        /// come resource e crea una collezione per il tracking delle chiavi
        /// aggiunte/modificate/rimosse.
        /// </summary>
        public ChangeTrackingDictionary(IDictionary<TKey, TValue> source)
        {
            // Copies the entries, so later edits to source are not seen; Dictionary throws on a
            // null source.
            storage = new Dictionary<TKey, TValue>(source);

            added = new Dictionary<TKey, TValue>();
            removed = new Dictionary<TKey, TValue>();
            changed = new Dictionary<TKey, TValue>();

            IsRemoved = false;
        }

        #region IDictionary<TKey,TValue> Members

        public TValue this[TKey key]
        {
            get
            {
                // Removed wins over every other set, so a removed key reads as missing even though
                // storage still holds it.
                if (removed.ContainsKey(key))
                    throw new KeyNotFoundException();
                if (added.ContainsKey(key))
                    return added[key];
                if (changed.ContainsKey(key))
                    return changed[key];

                return storage[key];
            }
            set
            {
                if (removed.ContainsKey(key))
                    throw new KeyNotFoundException();

                if (added.ContainsKey(key))
                {
                    added[key] = value;
                    return;
                }

                // Unlike a plain dictionary, the setter never creates keys; new keys must go
                // through Add.
                if (!storage.ContainsKey(key))
                    throw new KeyNotFoundException();

                if (changed.ContainsKey(key))
                {
                    // Setting a value back to its committed one cancels the edit: with storage
                    // {a:1}, this[a]=2 records changed {a:2}, and then this[a]=1 empties changed
                    // again.
                    if (object.Equals(storage[key], value))
                    {
                        changed.Remove(key);
                        return;
                    }

                    changed[key] = value;
                    return;
                }

                if (!object.Equals(storage[key], value))
                {
                    changed.Add(key, value);
                }
            }
        }

        /// <summary>
        /// Exact because added keys are never in storage and removed keys always are: storage
        /// {a,b}, add c, remove a gives 2+1-1 = 2.
        /// </summary>
        public int Count { get { return storage.Count + added.Count - removed.Count; } }

        public bool IsReadOnly { get { return false; } }

        public ICollection<TKey> Keys
        {
            // Returns an array snapshot, so later edits to the dictionary do not show up in it.
            get { return storage.Keys.Except(removed.Keys).Union(added.Keys).ToArray(); }
        }

        public ICollection<TValue> Values
        {
            get { return this.Select(item => item.Value).ToArray(); }
        }

        public void Clear()
        {
            added.Clear();
            removed.Clear();
            changed.Clear();

            // Storage is left intact and every entry is only marked removed, so DiscardChanges can
            // still undo a Clear.
            storage.ForEach(item => removed.Add(item));
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            TValue value;
            if (!TryGetValue(item.Key, out value))
                return false;

            return EqualityComparer<TValue>.Default.Equals(value, item.Value);
        }

        public bool ContainsKey(TKey key)
        {
            if (removed.ContainsKey(key))
                return false;

            if (added.ContainsKey(key))
                return true;

            return storage.ContainsKey(key);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            // ToArray enumerates through GetEnumerator below and copies that snapshot into the
            // target array.
            this.ToArray().CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return storage.Where(item => !removed.ContainsKey(item.Key))
                .Select(item => changed.ContainsKey(item.Key) ? new KeyValuePair<TKey, TValue>(item.Key, changed[item.Key]) : item)
                .Concat(added).GetEnumerator();
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            this.Add(item.Key, item.Value);
        }

        public void Add(TKey key, TValue value)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            // A key counts as a duplicate when it is live in storage or pending in added; a
            // removed storage key may be added again.
            if ((storage.ContainsKey(key) && !removed.ContainsKey(key)) || added.ContainsKey(key))
                throw new ArgumentException(string.Format("An element with the same key ({0}) already exists.", key), "key");

            // Re-adding a removed key cancels the removal instead of going to added. With storage
            // {a:1}, Remove(a) then Add(a,5) leaves removed empty and changed {a:5}.
            if (removed.ContainsKey(key))
            {
                removed.Remove(key);
                if (!object.Equals(storage[key], value))
                    changed.Add(key, value);
                return;
            }

            added.Add(key, value);
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            return Remove(item.Key);
        }

        public bool Remove(TKey key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            // A pending addition never reached storage, so dropping it from added is the whole
            // removal.
            if (added.ContainsKey(key))
            {
                added.Remove(key);
                return true;
            }

            if (removed.ContainsKey(key))
                return false;

            if (changed.ContainsKey(key))
            {
                // The pending edited value moves with the key, and the edit is dropped so the key
                // is not both changed and removed.
                removed.Add(key, changed[key]);
                changed.Remove(key);
                return true;
            }

            if (storage.ContainsKey(key))
            {
                removed.Add(key, storage[key]);

                return true;
            }

            return false;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            // Goes through ContainsKey first so the indexer's KeyNotFoundException is never raised
            // here.
            if (ContainsKey(key))
            {
                value = this[key];
                return true;
            }

            value = default(TValue);
            return false;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void AddRange(IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
            if (collection == null)
                throw new ArgumentException("collection");

            // Items go through Add one at a time, so a duplicate part-way through throws after the
            // earlier items have already been added.
            collection.ForEach(i => Add(i));
        }

        #endregion IDictionary<TKey,TValue> Members

        /// <summary>
        /// Ritorna gli elementi all'interno della lista che sono
        /// stati aggiunti seuccessivamente all'ultima chiamata al metodo AcceptChanges().
        /// </summary>
        public IEnumerable<KeyValuePair<TKey, TValue>> Added { get { return added; } }
        /// <summary>
        /// Ritorna gli elementi che sono stati rimossi successivamente all'ultima chiamata
        /// al metodo AcceptChanges().
        /// </summary>
        public IEnumerable<KeyValuePair<TKey, TValue>> Removed { get { return removed; } }
        /// <summary>
        /// Ritorna gli elementi che sono stati modificati successivamente all'ultima chiamata
        /// al metodo AcceptChanges(). Per modificare un elemento è necessario accedere attraverso
        /// il metodo this[key] che provvede al tracciamento della modifica.
        /// </summary>
        public IEnumerable<KeyValuePair<TKey, TValue>> Changed { get { return changed; } }

        public bool IsUpdated
        {
            get { return added.Count > 0 || removed.Count > 0 || changed.Count > 0; }
        }

        /// <summary>
        /// Inside this class the flags are only ever reset to false; the protected setters let
        /// derived types raise them.
        /// </summary>
        public bool IsAdded { get; protected set; }
        public bool IsRemoved { get; protected set; }
        public bool HasChanges { get { return IsAdded || IsUpdated || IsRemoved; } }

        /// <summary>
        /// Consolida le modifiche riportando le modifiche eseguite sull'oggetto
        /// originale.
        /// </summary>
        public void AcceptChanges()
        {
            // Removals are applied first. storage.Add cannot collide, because added keys are never
            // present in storage.
            removed.ForEach(item => storage.Remove(item.Key));
            removed.Clear();

            added.ForEach(item => storage.Add(item));
            added.Clear();

            changed.ForEach(item => storage[item.Key] = item.Value);
            changed.Clear();

            IsAdded = false;
            IsRemoved = false;
        }

        /// <summary>
        /// Annulla le modifiche alla collezione tornando allo stato precedente.
        /// </summary>
        public void DiscardChanges()
        {
            // Storage was never touched by pending edits, so clearing the three sets restores the
            // last accepted state, even after a Clear.
            added.Clear();
            removed.Clear();
            changed.Clear();

            IsAdded = false;
            IsRemoved = false;
        }
    }
}
