/*
 * Wraps one alarm as a selectable grid row. Initialize copies the alarm's fields into
 * change-notifying properties, and UpdateFromAlarmStatus later refreshes category, status and
 * assignee from a status record for the same alarm. Changing IsSelected broadcasts
 * AlarmGridViewItemViewModelSelectionChanged through the broker, so listeners learn of the
 * selection without holding the row. A raw assignee of "NONE" is shown as Strings.None, and a
 * culture change re-reads the assignee so that text follows the new language.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using Spark.Client.Messaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Observers;

namespace Spark.Client.Presentation.ComponentModel
{
    public class AlarmGridViewItemViewModel : AbstractViewModel
    {
        #region private properties

        /// <summary>
        /// Created once per row from the factory. Only CanBeSelected uses it, to read the current
        /// user session name.
        /// </summary>
        private readonly IClientSdk clientSdk;

        #endregion

        #region constructors

        public AlarmGridViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IClientSdkFactory clientSdkFactory,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            clientSdk = clientSdkFactory.Create();

            // These defaults hold until Initialize runs. Alarm stays null until then, which is why
            // the culture handler checks it before reading it.
            SetInitialPropertyValue(() => Alarm, () => null);
            SetInitialPropertyValue(() => Id, 0L);
            SetInitialPropertyValue(() => Uid, Guid.Empty);
            SetInitialPropertyValue(() => IsSelected, false);
            SetInitialPropertyValue(() => Description, "");
            SetInitialPropertyValue(() => Category, "");
            SetInitialPropertyValue(() => Status, AlarmStatusType.Active);
            SetInitialPropertyValue(() => Priority, (ushort) 0);
            SetInitialPropertyValue(() => TriggerTime, new DateTime());
            SetInitialPropertyValue(() => Assignee, "");

            GetPropertyMetadata(() => IsSelected).OnChanged(
                pvc => { broker.Broadcast(this, new AlarmGridViewItemViewModelSelectionChanged()); });

            // On a culture change the assignee is re-read from the alarm so the "NONE" mapping in
            // the Assignee setter yields Strings.None in the new language. The change notification
            // is raised even when no alarm is set.
            PropertyObserver.For(this)
                .Observe(m => m.SelectedCulture)
                .Changed += (m, p) =>
                {
                    if (Alarm != null)
                    {
                        Assignee = Alarm.Assignee.UserName;
                    }
                    OnPropertyChanged(() => Assignee);
                };
        }

        #endregion

        public void Initialize(IAlarm alarm)
        {
            Alarm = alarm;
            Id = alarm.Id;
            Uid = alarm.Uid;
            Description = alarm.Name;
            Category = alarm.Category;
            Status = alarm.Status;
            Priority = alarm.Priority;
            // The signaled time is converted to local time for display, while Alarm keeps the raw
            // value.
            TriggerTime = alarm.SignaledTime.ToLocalTime();
            Assignee = alarm.Assignee.UserName;
        }


        #region Properties WPF

        public IAlarm Alarm
        {
            get { return GetPropertyValue(() => Alarm); }
            private set { SetPropertyValue(() => Alarm, value); }
        }

        public long Id
        {
            get { return GetPropertyValue(() => Id); }
            private set { SetPropertyValue(() => Id, value); }
        }

        public Guid Uid
        {
            get { return GetPropertyValue(() => Uid); }
            private set { SetPropertyValue(() => Uid, value); }
        }

        /// <summary>
        /// True when nobody else holds the alarm: no assignee, the current session user, the raw
        /// "NONE" marker or its localized form. For example, an assignee with another user's name
        /// returns false.
        /// </summary>
        public bool CanBeSelected
        {
            get
            {
                return Assignee == null ||
                       Assignee == clientSdk.GetCurrentUserSession().Name || Assignee == "NONE" ||
                       Assignee == Strings.None;
            }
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

        public string Category
        {
            get { return GetPropertyValue(() => Category); }
            private set { SetPropertyValue(() => Category, value); }
        }

        public AlarmStatusType Status
        {
            get { return GetPropertyValue(() => Status); }
            private set { SetPropertyValue(() => Status, value); }
        }

        public ushort Priority
        {
            get { return GetPropertyValue(() => Priority); }
            private set { SetPropertyValue(() => Priority, value); }
        }

        public DateTime TriggerTime
        {
            get { return GetPropertyValue(() => TriggerTime); }
            private set { SetPropertyValue(() => TriggerTime, value); }
        }

        public string Assignee
        {
            get { return GetPropertyValue(() => Assignee); }
            private set
            {
                // After the value is stored, a raw "NONE" is replaced by Strings.None. That nested
                // set goes through this same setter with the localized text.
                SetPropertyValue(() => Assignee, value, pvc =>
                {
                    if (string.Equals(Assignee, "NONE"))
                    {
                        Assignee = Strings.None;
                    }
                });
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Applies a status only when both Id and Uid match this row and ignores any other, so
        /// callers can pass every incoming status to every row. The underlying Alarm is updated
        /// too, but Description, Priority and TriggerTime keep their values.
        /// </summary>
        public void UpdateFromAlarmStatus(IAlarmStatus alarmStatus)
        {
            if (Id != alarmStatus.Id || Uid != alarmStatus.Uid)
            {
                return;
            }

            Alarm.UpdateFromAlarmStatus(alarmStatus);
            Category = alarmStatus.Category;
            Status = alarmStatus.Status;
            Assignee = alarmStatus.Assignee.UserName;

            if (string.Equals(Assignee, "NONE"))
            {
                Assignee = Strings.None;
            }
        }

        #endregion
    }
}
