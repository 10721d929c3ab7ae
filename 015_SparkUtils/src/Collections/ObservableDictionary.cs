/*
 * A dictionary that reports its changes to bindings: adds, removes and replacements raise
 * CollectionChanged with the key/value pair, and Count, Keys, Values and the indexer raise
 * PropertyChanged. The storage sits in _Dictionary, so derived classes choose its kind (for
 * example a sorted one).
 */
namespace Spark.Utils.Collections
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;

	public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
	{
		protected IDictionary<TKey, TValue> _Dictionary;

		public ObservableDictionary()
		{
			_Dictionary = new Dictionary<TKey, TValue>();
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public event PropertyChangedEventHandler PropertyChanged;

		public TValue this[TKey key]
		{
			get { return _Dictionary[key]; }
			set
			{
				TValue old;
				if (_Dictionary.TryGetValue(key, out old))
				{
					_Dictionary[key] = value;
					OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
						new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, old)), false);
				}
				else
				{
					Add(key, value);
				}
			}
		}

		public ICollection<TKey> Keys { get { return _Dictionary.Keys; } }

		public ICollection<TValue> Values { get { return _Dictionary.Values; } }

		public int Count { get { return _Dictionary.Count; } }

		public bool IsReadOnly { get { return _Dictionary.IsReadOnly; } }

		public void Add(TKey key, TValue value)
		{
			_Dictionary.Add(key, value);
			OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)), true);
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		/// <summary>Adds every entry, then raises one reset notice.</summary>
		public virtual void AddRange(IDictionary<TKey, TValue> items)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			foreach (var item in items)
			{
				_Dictionary.Add(item.Key, item.Value);
			}

			OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset), true);
		}

		public bool Remove(TKey key)
		{
			TValue value;
			if (!_Dictionary.TryGetValue(key, out value) || !_Dictionary.Remove(key))
				return false;

			OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value)), true);
			return true;
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			return Contains(item) && Remove(item.Key);
		}

		public void Clear()
		{
			if (_Dictionary.Count == 0)
				return;

			_Dictionary.Clear();
			OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset), true);
		}

		public bool ContainsKey(TKey key)
		{
			return _Dictionary.ContainsKey(key);
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return _Dictionary.Contains(item);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return _Dictionary.TryGetValue(key, out value);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			_Dictionary.CopyTo(array, arrayIndex);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return _Dictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private void OnChanged(NotifyCollectionChangedEventArgs args, bool countChanged)
		{
			CollectionChanged?.Invoke(this, args);

			if (countChanged)
				OnPropertyChanged("Count");
			OnPropertyChanged("Item[]");
			OnPropertyChanged("Keys");
			OnPropertyChanged("Values");
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
