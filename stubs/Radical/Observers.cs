// Stand-in for Topics.Radical's observers: AbstractMonitor<T>, PropertyChangedMonitor<T> and PropertyObserver.For(x).Observe(...).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Topics.Radical.ComponentModel;
using Topics.Radical.Linq;

namespace Topics.Radical.Observers
{
    /// <summary>Watches a source held through a weak reference and raises Changed when the source changes.</summary>
    public abstract class AbstractMonitor<T>
    {
        protected AbstractMonitor(T source)
            : this(source, null)
        {
        }

        protected AbstractMonitor(T source, IDispatcher dispatcher)
        {
            if (source == null) throw new ArgumentNullException("source");

            this.WeakSource = new WeakReference(source);
            this.Dispatcher = dispatcher;
        }

        public event EventHandler Changed;

        protected WeakReference WeakSource { get; private set; }

        protected IDispatcher Dispatcher { get; private set; }

        protected T Source
        {
            get { return this.WeakSource != null && this.WeakSource.Target is T target ? target : default(T); }
        }

        protected virtual void OnChanged()
        {
            var h = this.Changed;
            if (h == null) return;

            if (this.Dispatcher != null && !this.Dispatcher.IsSafe)
            {
                this.Dispatcher.Dispatch(() => h(this, EventArgs.Empty));
            }
            else
            {
                h(this, EventArgs.Empty);
            }
        }

        public void StopMonitoring()
        {
            var targetDisposed = this.WeakSource == null || !this.WeakSource.IsAlive;
            this.OnStopMonitoring(targetDisposed);
        }

        protected abstract void OnStopMonitoring(bool targetDisposed);
    }

    /// <summary>Watches chosen properties of an INotifyPropertyChanged source.</summary>
    public class PropertyChangedMonitor<T> : AbstractMonitor<T> where T : INotifyPropertyChanged
    {
        private readonly Dictionary<string, List<Action<T, string>>> observed = new Dictionary<string, List<Action<T, string>>>();
        private PropertyChangedEventHandler handler;

        public PropertyChangedMonitor(T source)
            : this(source, null)
        {
        }

        public PropertyChangedMonitor(T source, IDispatcher dispatcher)
            : base(source, dispatcher)
        {
            this.handler = this.OnSourcePropertyChanged;
            source.PropertyChanged += this.handler;
        }

        /// <summary>Raised, with the source as sender, when an observed property changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public PropertyChangedMonitor<T> Observe<TProperty>(Expression<Func<T, TProperty>> property)
        {
            return this.Observe(property, null);
        }

        public PropertyChangedMonitor<T> Observe<TProperty>(Expression<Func<T, TProperty>> property, Action<T, string> callback)
        {
            var name = property.GetMemberName();
            List<Action<T, string>> callbacks;
            if (!this.observed.TryGetValue(name, out callbacks))
            {
                callbacks = new List<Action<T, string>>();
                this.observed.Add(name, callbacks);
            }

            if (callback != null)
            {
                callbacks.Add(callback);
            }

            return this;
        }

        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var all = string.IsNullOrEmpty(e.PropertyName);
            var names = new List<string>();
            if (all)
            {
                names.AddRange(this.observed.Keys);
            }
            else if (this.observed.ContainsKey(e.PropertyName))
            {
                names.Add(e.PropertyName);
            }

            if (names.Count == 0) return;

            var source = (T)sender;
            foreach (var name in names)
            {
                foreach (var cb in this.observed[name].ToArray())
                {
                    cb(source, name);
                }

                this.PropertyChanged?.Invoke(source, new PropertyChangedEventArgs(name));
            }

            this.OnChanged();
        }

        protected override void OnStopMonitoring(bool targetDisposed)
        {
            var source = this.Source;
            if (!targetDisposed && source != null && this.handler != null)
            {
                source.PropertyChanged -= this.handler;
            }

            this.handler = null;
            this.observed.Clear();
        }
    }

    public static class PropertyObserver
    {
        public static PropertyChangedMonitor<T> For<T>(T source) where T : INotifyPropertyChanged
        {
            return new PropertyChangedMonitor<T>(source);
        }
    }
}
