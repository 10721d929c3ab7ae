/*
 * View model for one alarm entry in a filter list, exposing its id, name and a selection flag
 * through the base class's property store. Initialize copies the alarm's Uid and Name and sets
 * Event, and the change hook on Event moves the resource-changed subscription from the old alarm
 * to the new one. Name changes not made locally then reach Description through the dispatcher, and
 * Dispose removes the subscription once.
 */
using System;
using System.Linq.Expressions;
using Spark.Client.Sdk;
using Topics.Radical.ComponentModel.Messaging;
using Spark.DAL;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.Services;

namespace Spark.UserControls.Presentation.ComponentModel.Alarms
{
    public class AlarmForFilterViewModel : AbstractViewModel
    {
        /// <summary>
        /// Set once by Dispose; read by the predicate handed to the dispatcher with each
        /// description update.
        /// </summary>
        bool disposed;

        public AlarmForFilterViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            :base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            disposed = false;
            SetInitialPropertyValue(() => Event, () => default(IEvent));
            SetInitialPropertyValue(() => Uid, Guid.Empty);
            SetInitialPropertyValue(() => IsSelected, false);
            SetInitialPropertyValue(() => Description, "");

            // Keeps exactly one subscription: whenever Event changes, the old alarm's handler is
            // removed before the new one's is added, and null on either side is skipped.
            var eventProperty = GetPropertyMetadata(() => Event);
            eventProperty.OnChanged(x =>
            {
                DetachEventEventHandlers(x.OldValue);
                AttachEventEventHandlers(x.NewValue);
            });
        }

        /// <summary>
        /// alarm must not be null: Event is assigned first, then alarm.Uid throws
        /// NullReferenceException.
        /// </summary>
        public void Initialize(IEvent alarm, bool isSelected)
        {
            Event = alarm;
            Uid = alarm.Uid;
            Description = alarm.Name;
            IsSelected = isSelected;
        }

        public IEvent Event
        {
            get { return GetPropertyValue(() => Event); }
            private set { SetPropertyValue(() => Event, value); }
        }

        public Guid Uid
        {
            get { return GetPropertyValue(() => Uid); }
            private set { SetPropertyValue(() => Uid, value); }
        }

        public bool IsSelected
        {
            get { return GetPropertyValue(() => IsSelected); }
            set { SetPropertyValue(() => IsSelected, value); }
        }

        public string Description
        {
            get { return GetPropertyValue(() => Description); }
            private set { SetPropertyValue(() => Description, value); }
        }

        void AttachEventEventHandlers(IEvent alarm)
        {
            if (alarm != null)
                alarm.OnResourceChanged += Evt_OnResourceChanged;
        }

        void DetachEventEventHandlers(IEvent alarm)
        {
            if (alarm != null)
                alarm.OnResourceChanged -= Evt_OnResourceChanged;
        }

        void Evt_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            // Only changes not made locally update Description; the assignment is queued on the
            // dispatcher with a predicate over the disposed flag.
            if (!e.Resource.IsLocallyChanged)
                dispatcher.SafeAccessAsync(() => Description = e.Resource.Name, () => !disposed);
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes a second Dispose skip the detach, while base.Dispose still runs each
            // time.
            if (!disposed)
            {
                if (disposing)
                    DetachEventEventHandlers(Event);

                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
