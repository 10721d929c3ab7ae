/*
 * Represents an event resource read from an exported package. Its configuration comes from the XML
 * element: the alarm, mode and scheduler sections are returned as nested complex elements, and the
 * expression fields are plain element values. Live values such as status, alarm status and
 * assignment are read through the base class's status helpers with a fallback default, and
 * privileges are read through IsPrivilegeAcquired. When the base reports a status or privilege
 * change, the overrides here route it to the matching typed event and then hand it back to the
 * base. Operations that would need a server throw NotSupportedException.
 */
using System;
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("event")]
    internal partial class Event : Resource, IEvent
    {
        /// <summary>
        /// Backing field for NotEvaluable; unlike the other statuses it is not read from the XML,
        /// and it changes only through the private setter.
        /// </summary>
        bool notEvaluable;

        public Event(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        { }

        [ElementName("alarm")]
        public EventAlarm Alarm
        {
            get
            {
                return GetComplexElement<EventAlarm>(() => this.Alarm);
            }
        }

        /// <summary>
        /// Explicit interface member that returns the same object as the concrete Alarm property,
        /// typed as the interface; Mode and Scheduler below follow the same pattern.
        /// </summary>
        IEventAlarm IEvent.Alarm
        {
            get
            {
                return this.Alarm;
            }
        }

        [ElementName("client_expression")]
        public string ClientExpression
        {
            get
            {
                return GetElementValue<string>(() => this.ClientExpression);
            }
            set
            {
                SetElementValue<string>(() => this.ClientExpression, value);
            }
        }
        [ElementName("expression")]
        public string Expression
        {
            get
            {
                return GetElementValue<string>(() => this.Expression);
            }
            set
            {
                SetElementValue<string>(() => this.Expression, value);
            }
        }

        [ElementName("mode")]
        public EventMode Mode
        {
            get
            {
                return GetComplexElement<EventMode>(() => this.Mode);
            }
        }

        IEventMode IEvent.Mode
        {
            get
            {
                return this.Mode;
            }
        }

        [ElementName("scheduler")]
        public EventScheduler Scheduler
        {
            get
            {
                return GetComplexElement<EventScheduler>(() => this.Scheduler);
            }
        }

        IEventScheduler IEvent.Scheduler
        {
            get
            {
                return this.Scheduler;
            }
        }

        public bool CopyFrom(IEvent src)
        {
            return false;
        }


        #region IStatusesRetrival implementation

        public event BooleanStatusEventHandler OnEventStatusChanged;

        public event EnumStatusEventHandler<AlarmStatusType> OnAlarmStatusChanged;

        public event GuidStatusEventHandler OnAssignedByStatusChanged;

        public event GuidStatusEventHandler OnManagedByStatusChanged;

        public event BooleanStatusEventHandler OnAlarmedStatusChanged;

        public event BooleanStatusEventHandler OnAssignedStatusChanged;

        public event BooleanStatusEventHandler OnManagedStatusChanged;

        public event EventHandler OnNotEvaluableStatusChanged;

        /// <summary>
        /// Each status getter passes the value to fall back on: false for the booleans,
        /// AlarmStatusType.Unknown for AlarmStatus and Guid.Empty for AssignedBy and ManagedBy.
        /// </summary>
        [ElementName("status")]
        public bool Status
        {
            get
            {
                return GetBooleanStatusValue(() => this.Status, false);
            }
        }

        [ElementName("alarm_status")]
        public AlarmStatusType AlarmStatus
        {
            get
            {
                return GetEnumStatusValue(() => this.AlarmStatus, AlarmStatusType.Unknown);
            }
        }

        [ElementName("assigned_by")]
        public Guid AssignedBy
        {
            get
            {
                return GetGuidStatusValue(() => this.AssignedBy, Guid.Empty);
            }
        }

        [ElementName("managed_by")]
        public Guid ManagedBy
        {
            get
            {
                return GetGuidStatusValue(() => this.ManagedBy, Guid.Empty);
            }
        }

        [ElementName("alarmed")]
        public bool Alarmed
        {
            get
            {
                return GetBooleanStatusValue(() => this.Alarmed, false);
            }
        }

        [ElementName("assigned")]
        public bool Assigned
        {
            get
            {
                return GetBooleanStatusValue(() => this.Assigned, false);
            }
        }

        [ElementName("managed")]
        public bool Managed
        {
            get
            {
                return GetBooleanStatusValue(() => this.Managed, false);
            }
        }

        public bool NotEvaluable
        {
            get
            {
                return this.notEvaluable;
            }

            // Raises OnNotEvaluableStatusChanged only when the value actually changes, and passes
            // EventArgs.Empty rather than a status payload.
            private set
            {
                if (this.notEvaluable != value)
                {
                    this.notEvaluable = value;

                    if (OnNotEvaluableStatusChanged != null)
                    {
                        OnNotEvaluableStatusChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Compares the changed status's name against each status property in turn. The first match
        /// raises its typed event, with the arguments converted to the matching boolean, enum or
        /// Guid form, and the later branches are skipped. Whether or not anything matched, the base
        /// implementation runs afterwards, so generic status listeners still see every change.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => this.Status))
            {
                if (OnEventStatusChanged != null)
                {
                    OnEventStatusChanged(this, e.ToBooleanStatusEventArgs());
                }
            }
            else if (e.Status.IsNamed(() => this.AlarmStatus))
            {
                if (OnAlarmStatusChanged != null)
                {
                    OnAlarmStatusChanged(this, e.ToEnumStatusEventArgs<AlarmStatusType>());
                }
            }
            else if (e.Status.IsNamed(() => this.AssignedBy))
            {
                if (OnAssignedByStatusChanged != null)
                {
                    OnAssignedByStatusChanged(this, e.ToGuidStatusEventArgs());
                }
            }
            else if (e.Status.IsNamed(() => this.ManagedBy))
            {
                if (OnManagedByStatusChanged != null)
                {
                    OnManagedByStatusChanged(this, e.ToGuidStatusEventArgs());
                }
            }
            else if (e.Status.IsNamed(() => this.Alarmed))
            {
                if (OnAlarmedStatusChanged != null)
                {
                    OnAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
                }
            }
            else if (e.Status.IsNamed(() => this.Assigned))
            {
                if (OnAssignedStatusChanged != null)
                {
                    OnAssignedStatusChanged(this, e.ToBooleanStatusEventArgs());
                }
            }
            else if (e.Status.IsNamed(() => this.Managed))
            {
                if (OnManagedStatusChanged != null)
                {
                    OnManagedStatusChanged(this, e.ToBooleanStatusEventArgs());
                }
            }

            base.FireOnStatusChanged(e);
        }

        /// <summary>
        /// The base resets its statuses first; NotEvaluable is then forced to false, which raises
        /// OnNotEvaluableStatusChanged only if it was true before.
        /// </summary>
        internal override void SetInitialStatusesValues()
        {
            base.SetInitialStatusesValues();

            this.NotEvaluable = false;
        }

        #endregion

        #region IPrivilegesRetrival implementation

        public event PrivilegeChangedEventHandler OnAssignAlarmPrivilegeChanged;

        public event PrivilegeChangedEventHandler OnManualTriggerPrivilegeChanged;

        /// <summary>
        /// The privilege lookup is keyed by an expression naming this property, and
        /// FireOnPrivilegeChanged matches incoming changes against the same expressions.
        /// </summary>
        [ElementName("assign_alarm")]
        public bool IsAssignAlarmPrivilegeAcquired
        {
            get
            {
                return IsPrivilegeAcquired(() => this.IsAssignAlarmPrivilegeAcquired);
            }
        }

        [ElementName("manual_trigger")]
        public bool IsManualTriggerPrivilegeAcquired
        {
            get
            {
                return IsPrivilegeAcquired(() => this.IsManualTriggerPrivilegeAcquired);
            }
        }

        /// <summary>
        /// Follows the same dispatch shape as FireOnStatusChanged: at most one of the two typed
        /// events fires, with the original arguments unchanged, and the base is always called last.
        /// </summary>
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => this.IsAssignAlarmPrivilegeAcquired))
            {
                if (OnAssignAlarmPrivilegeChanged != null)
                {
                    OnAssignAlarmPrivilegeChanged(this, e);
                }
            }
            else if (e.Privilege.IsNamed(() => this.IsManualTriggerPrivilegeAcquired))
            {
                if (OnManualTriggerPrivilegeChanged != null)
                {
                    OnManualTriggerPrivilegeChanged(this, e);
                }
            }

            base.FireOnPrivilegeChanged(e);
        }

        #endregion

        #region Offline form: operations that need a server are not available in an exported package

        /// <summary>
        /// Always throws NotSupportedException; an exported event offers no way to activate its
        /// alarm.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateAlarmResult> ActivateAlarm()
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
