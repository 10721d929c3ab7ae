// Stand-in for Topics.Radical's model types: PropertyValueChangedArgs<T> and the filterable, sortable EntityView<T> over a list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Topics.Radical.ComponentModel;

namespace Topics.Radical.ComponentModel
{
    /// <summary>A view over a list of entities (non generic face, for code that only knows it is a view).</summary>
    public interface IEntityView : IList
    {
        void RemoveFilter();
    }

    public interface IEntityView<T> : IEntityView, IEnumerable<IEntityItemView<T>>
    {
        new int Count { get; }
        void ApplyFilter(Predicate<T> filter);
        void ApplySort(IComparer<IEntityItemView<T>> comparer);
        void Refresh();
    }

    /// <summary>One item shown by an entity view (non generic face).</summary>
    public interface IEntityItemView
    {
        object EntityItem { get; }
    }

    public interface IEntityItemView<T> : IEntityItemView
    {
        new T EntityItem { get; }
    }
}

namespace Topics.Radical.Model
{
    public class PropertyValueChangedArgs<T> : EventArgs
    {
        public PropertyValueChangedArgs(T oldValue, T newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public T OldValue { get; private set; }

        public T NewValue { get; private set; }
    }

    public class EntityItemView<T> : IEntityItemView<T>
    {
        public EntityItemView(T item)
        {
            this.EntityItem = item;
        }

        public T EntityItem { get; private set; }

        object IEntityItemView.EntityItem
        {
            get { return this.EntityItem; }
        }
    }

    /// <summary>Shows the items of a source list that pass the current filter, in the current sort order.</summary>
    public class EntityView<T> : IEntityView<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly IList<T> source;
        private readonly List<IEntityItemView<T>> items = new List<IEntityItemView<T>>();
        private Predicate<T> filter;
        private IComparer<IEntityItemView<T>> comparer;

        public EntityView()
            : this(new List<T>())
        {
        }

        public EntityView(IList<T> source)
        {
            this.source = source ?? throw new ArgumentNullException("source");
            var notifier = source as INotifyCollectionChanged;
            if (notifier != null)
            {
                notifier.CollectionChanged += (s, e) => this.Refresh();
            }

            this.Refresh();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public int Count
        {
            get { return this.items.Count; }
        }

        public void ApplyFilter(Predicate<T> filter)
        {
            this.filter = filter;
            this.Refresh();
        }

        public void RemoveFilter()
        {
            this.filter = null;
            this.Refresh();
        }

        public void ApplySort(IComparer<IEntityItemView<T>> comparer)
        {
            this.comparer = comparer;
            this.Refresh();
        }

        public void Refresh()
        {
            this.items.Clear();
            foreach (var item in this.source.ToList())
            {
                // The filter may read Count, so items are added one by one as they pass.
                if (this.filter == null || this.filter(item))
                {
                    this.items.Add(new EntityItemView<T>(item));
                }
            }

            if (this.comparer != null)
            {
                this.items.Sort(this.comparer);
            }

            this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Count"));
        }

        public IEnumerator<IEntityItemView<T>> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        object IList.this[int index]
        {
            get { return this.items[index]; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsReadOnly { get { return true; } }
        bool IList.IsFixedSize { get { return false; } }
        object ICollection.SyncRoot { get { return this.items; } }
        bool ICollection.IsSynchronized { get { return false; } }
        int IList.Add(object value) { throw new NotSupportedException(); }
        void IList.Clear() { throw new NotSupportedException(); }
        bool IList.Contains(object value) { return this.items.Contains(value as IEntityItemView<T>); }
        int IList.IndexOf(object value) { return this.items.IndexOf(value as IEntityItemView<T>); }
        void IList.Insert(int index, object value) { throw new NotSupportedException(); }
        void IList.Remove(object value) { throw new NotSupportedException(); }
        void IList.RemoveAt(int index) { throw new NotSupportedException(); }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)this.items).CopyTo(array, index); }
    }
}
