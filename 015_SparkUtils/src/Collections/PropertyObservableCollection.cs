/*
 * Keeps one change monitor per item so that, for a chosen set of property names, each item's
 * property notices run a per-name callback and are raised again to ItemPropertyChanged listeners
 * with the item as sender. Collection change notices drive the monitors: adds create them, removes
 * and replaces tear them down, and a reset drops them all. Every monitor is handed the same
 * watched-name dictionary, so Observe and StopObserving take effect at once on items already in
 * the list. Listeners are copied onto each monitor's own event, which is why subscribing and
 * unsubscribing walk every monitor.
 */
namespace Spark.Utils.Collections
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Linq;
	using System.Linq.Expressions;

	using Topics.Radical.ComponentModel;
	using Topics.Radical.Linq;
	using Topics.Radical.Observers;
	using Topics.Radical.Validation;

	/// <summary>Observable class that specifically monitors changes in properties of its elements.</summary>
	/// <typeparam name="T"></typeparam>
	/// <remarks>
	/// <para>
	/// This observable collection serves to monitor changes in a specific property or properties of its elements,
	/// callbacks can be plugged for those properties with an optional action to apply when change was detected.
	/// </para>
	/// </remarks>
	/// <see cref="http://www.codeproject.com/KB/WPF/propertyobserver.aspx"/>
	public class PropertyObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(PropertyObservableCollection<T>));

		// dictionary that maps string property names to callbacks when changed notifications are intercepted.
		private IDictionary<String, Action<T, String>> propertiesToWatch;

		// dictionary that maps an item to the handler, and the property monitor
		private Dictionary<T, InnerPropertyChangedMonitor<T>> innerObservableDictionary;

		// event that services the clients registered as our listeners
		private event PropertyChangedEventHandler itemPropertyChanged;

		public PropertyObservableCollection()
		{
			this.Initialize(new List<T>());
		}

		public PropertyObservableCollection(List<T> list) : base(list)
		{
			// The base constructor raises no collection notice for the initial items, so their
			// monitors are attached here.
			this.Initialize(list);
		}

		public PropertyObservableCollection(IEnumerable<T> collection) : base(collection)
		{
			this.Initialize(collection);
		}

		private void Initialize(IEnumerable<T> collection)
		{
			this.propertiesToWatch = new Dictionary<String, Action<T, String>>();
			this.innerObservableDictionary = new Dictionary<T, InnerPropertyChangedMonitor<T>>();
			collection.ForEach(this.AddPropertyObserverToItem);
		}

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			// The base call comes first, so outside CollectionChanged handlers run before monitors
			// are attached or removed.
			base.OnCollectionChanged(e);

			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					if (e.NewItems != null)
					{
						foreach (var item in e.NewItems)
						{
							this.AddPropertyObserverToItem((T)item);
						}
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					if (e.OldItems != null)
					{
						foreach (var item in e.OldItems)
						{
							this.RemovePropertyObserverFromItem((T)item);
						}
					}
					break;
				case NotifyCollectionChangedAction.Replace:
					if (e.OldItems != null)
					{
						foreach (var item in e.OldItems)
						{
							this.RemovePropertyObserverFromItem((T)item);
						}
					}

					if (e.NewItems != null)
					{
						foreach (var item in e.NewItems)
						{
							this.AddPropertyObserverToItem((T)item);
						}
					}
					break;
				case NotifyCollectionChangedAction.Reset:
					// A reset carries no item lists, so every monitor is dropped rather than
					// matched item by item.
					this.ClearPropertyObserverList();
					break;
				case NotifyCollectionChangedAction.Move:
					// A moved item stays in the list, so its monitor is kept.
					break;
			}
		}

		public PropertyObservableCollection<T> Observe<TProperty>(Expression<Func<T, TProperty>> property, Action<T, String> callback = null)
		{
			Ensure.That(property).Named("property").IsNotNull();

			String propertyStr = property.GetMemberName();

			// Observing the same name again replaces its callback; for example, a second Observe(x
			// => x.Name) with no callback keeps Name watched but runs nothing.
			if (propertiesToWatch.ContainsKey(propertyStr))
			{
				propertiesToWatch[propertyStr] = callback;
			}
			else
			{
				propertiesToWatch.Add(propertyStr, callback);
			}

			return this;
		}

		public PropertyObservableCollection<T> StopObserving<TProperty>(Expression<Func<T, TProperty>> property)
		{
			Ensure.That(property).Named("property").IsNotNull();

			String propertyStr = property.GetMemberName();

			return this.StopObserving(propertyStr);
		}

		public PropertyObservableCollection<T> StopObserving(String propertyName)
		{
			Ensure.That(propertyName).Named("propertyName").IsNotNullNorEmpty();

			if (propertiesToWatch.ContainsKey(propertyName))
			{
				// Monitors look the name up on each notice, so after removal their items' changes
				// to it are neither called back nor forwarded.
				propertiesToWatch.Remove(propertyName);
			}
			return this;
		}

		public void StopMonitoring()
		{
			// Listeners stay registered, and items added later still get fresh monitors.
			this.ClearPropertyObserverList();
		}

		public event PropertyChangedEventHandler ItemPropertyChanged
		{
			// A new listener goes onto every existing monitor; monitors created later copy the
			// full list when they are made.
			add
			{
				// add it to our event invocation list
				this.itemPropertyChanged += value;

				// Add this subscriber to the list of all of the current property monitoring objects
				innerObservableDictionary.Values.ForEach(
					it =>
					{
						it.PropertyChanged += value;
					});
			}
			remove
			{
				// Removing the listener here also stops it on items added afterwards, since their
				// monitors copy only the current list.
				itemPropertyChanged -= value;

				// Remove this subscriber from the monitoring propertyMonitor
				innerObservableDictionary.Values.ForEach(
					it =>
						{
							it.PropertyChanged -= value;
						});
			}
		}

		private void AddPropertyObserverToItem(T item)
		{
			if (innerObservableDictionary != null)
			{
				if (!innerObservableDictionary.ContainsKey(item))
				{
					// item not found, attach a new property observer for the item

					// here we create a new property observer for each item in our collection
					var propertyObserver = new InnerPropertyChangedMonitor<T>(item, this.propertiesToWatch);

					// connect all of our subscribers (listeners that are waiting for events from THIS
					// class to each of the new property observers so that if one of the items is modified
					// all of the listeners receive a notification of it.
					itemPropertyChanged
						?.GetInvocationList()
						.ForEach(
							subscriber =>
							{
								// Each subscriber is added separately so it can later be removed
								// one by one.
								propertyObserver.PropertyChanged += (PropertyChangedEventHandler)subscriber;
							});

					// save the new observer along with its subscribers using the dictionary
					innerObservableDictionary.Add(item, propertyObserver);
				}
				else
				{
					// An item added a second time keeps its first monitor; only a warning is
					// logged.
					log.Warn(String.Format("PropertyObserver already attached to node {0}", item));
				}
			}
		}

		private void RemovePropertyObserverFromItem(T item)
		{
			if (innerObservableDictionary != null && !this.Contains(item))
			{
				InnerPropertyChangedMonitor<T> innerPropertyObserver;
				if (innerObservableDictionary.TryGetValue(item, out innerPropertyObserver))
				{
					// Remove our subscribers from the list being monitored
					itemPropertyChanged
						?.GetInvocationList()
						.ForEach(
							subscriber =>
							{
								// Listeners are detached before stopping so the dropped monitor
								// keeps no hold on them.
								innerPropertyObserver.PropertyChanged -= (PropertyChangedEventHandler)subscriber;
							});

					// remove property observer from item
					try
					{
						// Any exception from stopping is ignored so the dictionary entry is still
						// removed.
						innerPropertyObserver.StopMonitoring();
					}
					catch (Exception)
					{
					}

					innerObservableDictionary.Remove(item);
				}
				else
				{
					log.Warn(String.Format("PropertyObserver not found for node {0}", item));
				}
			}
		}

		private void ClearPropertyObserverList()
		{
			// The listener list is read once and reused for every monitor.
			var invocationList = this.itemPropertyChanged?.GetInvocationList();

			// remove all of our subscribers from all of the property watchers
			if (invocationList != null)
			{
				innerObservableDictionary
					.Values
					.ForEach(
						it =>
						{
							invocationList.ForEach(
								invoker =>
								{
									it.PropertyChanged -= (PropertyChangedEventHandler)invoker;
								});
						});
			}

			innerObservableDictionary
				.Values
				.ForEach(
					propertyObserver =>
					{
						try
						{
							propertyObserver?.StopMonitoring();
						}
						catch (Exception)
						{
						}
					});

			innerObservableDictionary.Clear();
		}

		~PropertyObservableCollection()
		{
			this.ClearPropertyObserverList();
		}

		/// <summary>
		/// Wraps one item: hooks its PropertyChanged, runs the watched name's callback and raises
		/// the notice again on its own event with the item as sender.
		/// </summary>
		private class InnerPropertyChangedMonitor<S> : AbstractMonitor<S>, INotifyPropertyChanged where S : INotifyPropertyChanged
		{
			/// <summary>Occurs when a member of the <see cref="propertiesToWatch"/> has been changed.</summary>
			public event PropertyChangedEventHandler PropertyChanged;

			private void OnPropertyChanged(PropertyChangedEventArgs args)
			{
				// When a dispatcher is present and reports that raising here is not safe, the
				// notice is handed to it to call this method again; otherwise listeners are called
				// directly.
				if (Dispatcher != null && !Dispatcher.IsSafe)
				{
					Dispatcher.Dispatch(args, this.OnPropertyChanged);
				}
				else
				{
					if (this.PropertyChanged == null)
					{
						return;
					}

					this.PropertyChanged(Source, args);
				}
			}

			private IDictionary<String, Action<S, String>> propertiesToWatch;
			private PropertyChangedEventHandler handler;

			public InnerPropertyChangedMonitor(S source, IDictionary<String, Action<S, String>> propertiesToWatch, IDispatcher dispatcher = null)
				: base(source, dispatcher)
			{
				this.propertiesToWatch = propertiesToWatch;

				handler = (s, e) =>
				{
					Action<S, String> cb;
					if (e.PropertyName == null)
					{
						return;
					}

					// For a notice of "Name" mapped to a callback, the callback runs first and the
					// notice is then forwarded; names not in the dictionary are ignored entirely.
					if (this.propertiesToWatch.TryGetValue(e.PropertyName, out cb))
					{
						if (cb != null)
						{
							cb(source, e.PropertyName);
						}
					}

					if (this.propertiesToWatch.ContainsKey(e.PropertyName))
					{
						this.OnPropertyChanged(e);
					}
				};

				Source.PropertyChanged += handler;
			}

			protected override void OnStopMonitoring(Boolean targetDisposed)
			{
				// The item is unhooked only when the base reports no disposed target and the weak
				// reference to the item is still alive.
				if (!targetDisposed && WeakSource != null && WeakSource.IsAlive && Source != null)
				{
					Source.PropertyChanged -= handler;
				}

				// Clearing the fields lets the handler and the shared dictionary be collected even
				// when no unhook took place.
				handler = null;
				propertiesToWatch = null;
			}
		}
	}
}
