/*
 * Tracks a set of objects that can report themselves busy and turns them into one SystemBusy flag
 * plus a BusyMessage. StartMonitor hooks each object's PropertyChanged. When "IamBusy" changes,
 * busyable_PropertyChanged adds the object to busyObjects or removes it. The collection's
 * CollectionChanged then recomputes SystemBusy as count > 0. Changes to both properties are
 * relayed as typed SystemBusyChanged and BusyMessageChanged events. An object must stop being busy
 * before StopMonitor will drop it, and Dispose detaches every handler.
 */
using Spark.Utils.Entity;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;
using Topics.Radical.ComponentModel;
using Topics.Radical.Linq;
using Topics.Radical.Windows.Presentation;

namespace Spark.Utils.BusyManagement
{
    public class BusyManager : AbstractViewModel, IBusyManager
    {
        /// <summary>
        /// The monitored objects that are busy right now. Adds are guarded by Contains, so each
        /// object appears at most once, and the count alone drives SystemBusy.
        /// </summary>
        ObservableCollection<ICanBeBusy> busyObjects;
        /// <summary>
        /// Every object whose PropertyChanged this manager has subscribed to, kept so that Dispose
        /// can detach all of them.
        /// </summary>
        IList<ICanBeBusy> monitoredObjects;
        private bool disposed;

        /// <summary>
        /// locker guards busyObjects and monitoredObjectsLocker guards monitoredObjects; the two
        /// are taken separately and never nested here.
        /// </summary>
        private Object locker = new object();
        private Object monitoredObjectsLocker = new object();

        public BusyManager()
        {

            busyObjects = new ObservableCollection<ICanBeBusy>();

            monitoredObjects = new List<ICanBeBusy>();

            this.SetInitialPropertyValue(() => this.SystemBusy, false);
            this.SetInitialPropertyValue(() => this.BusyMessage, "Loading please wait");

            // Hooked before any object is monitored, so the first busy object already flips
            // SystemBusy.
            busyObjects.CollectionChanged += BusyObjects_OnCollectionChanged;
            // Relays the property system's change notification as a typed event carrying the old
            // and new values.
            this.GetPropertyMetadata(() => this.SystemBusy).OnChanged(pvc => 
                {
                    SystemBusyChanged?.Invoke(new Entity.PropertyValueChangedArgs<bool>(pvc.OldValue, pvc.NewValue));
                });
            this.GetPropertyMetadata(() => this.BusyMessage).OnChanged(pvc =>
            {
                BusyMessageChanged?.Invoke(new Entity.PropertyValueChangedArgs<string>(pvc.OldValue, pvc.NewValue));
            });
        }

        public bool SystemBusy
        {
            get
            {
                return this.GetPropertyValue(() => this.SystemBusy);
            }
            private set
            {
                this.SetPropertyValue(() => this.SystemBusy, value);
            }
        }

        public event PropertyValueChanged<bool> SystemBusyChanged;

        public string BusyMessage
        {
            get
            {
                return this.GetPropertyValue(() => this.BusyMessage);
            }
            set
            {
                this.SetPropertyValue(() => this.BusyMessage, value);
            }
        }

        public event PropertyValueChanged<String> BusyMessageChanged;

        public void StartMonitor(ICanBeBusy busyable)
        {
            if (!monitoredObjects.Contains(busyable))
            {
                busyable.PropertyChanged += busyable_PropertyChanged;

                lock (monitoredObjectsLocker)
                {
                    monitoredObjects.Add(busyable);
                }

                // Pushes a synthetic IamBusy change so that an object already busy when monitoring
                // starts is counted at once, instead of waiting for its next change.
                busyable_PropertyChanged(busyable, new PropertyChangedEventArgs("IamBusy"));
            }
        }

        public void StopMonitor(ICanBeBusy busyable)
        {
            // Objects that are not monitored are ignored, so calling this twice does no harm.
            if (monitoredObjects.Contains(busyable))
            {

                // The busy test runs under locker so the set can't change during the check. A busy
                // object stays monitored and the call throws.
                lock (locker)
                {
                    if (busyObjects.Contains(busyable))
                    {
                        throw new InvalidOperationException("You can't remove an object from BusyManager monitor while the object is busy");
                    }
                }

                busyable.PropertyChanged -= busyable_PropertyChanged;

                lock (monitoredObjectsLocker)
                {
                    monitoredObjects.Remove(busyable);
                }
            }
        }

        /// <summary>
        /// Only the IamBusy property matters. Adding or removing raises CollectionChanged on this
        /// thread while locker is held, and the handler's own lock re-enters because Monitor locks
        /// are reentrant.
        /// </summary>
        private void busyable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var iwb = (ICanBeBusy)sender;

            if (e.PropertyName == "IamBusy")
            {
                lock (locker)
                {
                    if (iwb.IamBusy)
                    {
                        if (!busyObjects.Contains(iwb))
                        {
                            busyObjects.Add(iwb);
                        }
                    }
                    else
                    {
                        if (busyObjects.Contains(iwb))
                        {
                            busyObjects.Remove(iwb);
                        }
                    }
                }
            }
        }

        private void BusyObjects_OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            lock (locker)
            {
                // Example: with two busy objects Count is 2 and SystemBusy is true; once the
                // second is removed Count is 0 and it turns false.
                SystemBusy = busyObjects.Count > 0;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Detached before Clear, so clearing does not recompute SystemBusy and it
                    // keeps its last value.
                    busyObjects.CollectionChanged -= BusyObjects_OnCollectionChanged;
                    busyObjects.Clear();

                    lock (monitoredObjectsLocker)
                    {
                        // Unsubscribes every monitored object, so their events no longer reference
                        // this manager.
                        monitoredObjects.ForEach(it =>
                        {
                            it.PropertyChanged -= busyable_PropertyChanged;
                        });
                        monitoredObjects.Clear();
                    }
                }

                disposed = true;
            }
        }
    }
}
