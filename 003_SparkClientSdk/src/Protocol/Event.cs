/*
 * Models an event resource whose alarm, mode and scheduler parts are complex elements, whose
 * expressions are readable and writable elements, and whose status and privilege values are read
 * by element name. Status and privilege notifications arrive through the overridden fire methods.
 * These match the item's name to one property, raise that property's typed event, and then pass
 * the notification on to the base class. A local not-evaluable flag is derived from the "status"
 * item at initialization and again each time that item changes. ActivateAlarm sends a request
 * carrying this resource's uid and turns the answer, or its absence, into a result.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Protocol.Interop.Common;
using Spark.Protocol.Interop.Packet.Ipc;
using Spark.Protocol.Interop.Packets.Alarms;
using System;
using System.Threading.Tasks;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("event")]
    internal class Event : Resource, IEvent
    {
        /// <summary>
        /// Holds the value derived by EvaluateNotEvaluableStatus, and is false until initialization
        /// first evaluates it.
        /// </summary>
        private bool notEvaluable;

        public Event(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        /// <summary>
        /// The flag is derived only after base initialization has received the protocol resource,
        /// so it reflects the initial status.
        /// </summary>
        protected override void InternalInitialize(SparkProtocolClientSdk client, EntityReference entityReference, Module module, Spark.Protocol.Interop.Common.Resource protocolResource, Resource parent = null)
        {
            base.InternalInitialize(client, entityReference, module, protocolResource, parent);
            // A missing or undefined status flips the flag from false to true here, and the
            // resulting event reaches only handlers attached before initialization.
            EvaluateNotEvaluableStatus();
        }

        [ElementName("alarm")]
        public EventAlarm Alarm
        {
            get { return GetComplexElement(() => Alarm); }
        }
        IEventAlarm IEvent.Alarm
        {
            get { return Alarm; }
        }

        [ElementName("client_expression")]
        public string ClientExpression
        {
            get { return GetElementValue(() => ClientExpression, string.Empty); }
            set { SetElementValue(() => ClientExpression, value); }
        }

        [ElementName("expression")]
        public string Expression
        {
            get { return GetElementValue(() => Expression, string.Empty); }
            set { SetElementValue(() => Expression, value); }
        }

        [ElementName("mode")]
        public EventMode Mode
        {
            get 
            {
                return GetComplexElement(() => Mode); 
            }
        }
        IEventMode IEvent.Mode
        {
            get { return Mode; }
        }

        [ElementName("scheduler")]
        public EventScheduler Scheduler
        {
            get
            {
                return GetComplexElement(() => Scheduler);
            }
        }
        IEventScheduler IEvent.Scheduler
        {
            get { return Scheduler; }
        }

        public bool CopyFrom(IEvent src)
        {
            return base.CopyFrom(src);
        }

        #region Events

        /// <summary>
        /// Each of these events is raised by FireOnStatusChanged when the status item with the
        /// matching element name changes.
        /// </summary>
        public event BooleanStatusEventHandler OnEventStatusChanged;
        public event EnumStatusEventHandler<AlarmStatusType> OnAlarmStatusChanged;
        public event GuidStatusEventHandler OnAssignedByStatusChanged;
        public event GuidStatusEventHandler OnManagedByStatusChanged;
        public event BooleanStatusEventHandler OnAlarmedStatusChanged;
        public event BooleanStatusEventHandler OnAssignedStatusChanged;
        public event BooleanStatusEventHandler OnManagedStatusChanged;
        /// <summary>
        /// Raised by the NotEvaluable setter only when the flag actually flips.
        /// </summary>
        public event EventHandler OnNotEvaluableStatusChanged;

        #endregion Events

        #region Status accessors

        [ElementName("status")]
        public bool Status
        {
            // Status values are looked up by the property's element name, with the given default
            // passed along, e.g. false here and Unknown for the alarm status.
            get { return GetBooleanStatusValue(() => Status, false); }
        }

        [ElementName("alarm_status")]
        public AlarmStatusType AlarmStatus
        {
            get { return GetEnumStatusValue(() => AlarmStatus, AlarmStatusType.Unknown); }
        }

        [ElementName("assigned_by")]
        public Guid AssignedBy
        {
            get { return GetGuidStatusValue(() => AssignedBy, Guid.Empty); }
        }

        [ElementName("managed_by")]
        public Guid ManagedBy
        {
            get { return GetGuidStatusValue(() => ManagedBy, Guid.Empty); }
        }

        [ElementName("alarmed")]
        public bool Alarmed
        {
            get { return GetBooleanStatusValue(() => Alarmed, false); }
        }

        [ElementName("assigned")]
        public bool Assigned
        {
            get { return GetBooleanStatusValue(() => Assigned, false); }
        }

        [ElementName("managed")]
        public bool Managed
        {
            get { return GetBooleanStatusValue(() => Managed, false); }
        }

        public bool NotEvaluable
        {
            get
            {
                return notEvaluable;
            }
            private set
            {
                // Assigning the current value again does nothing, so re-evaluating an unchanged
                // status raises no event.
                if (notEvaluable != value)
                {
                    notEvaluable = value;
                    if (OnNotEvaluableStatusChanged != null)
                        OnNotEvaluableStatusChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion Status accessors

        #region Internal notifiers firers

        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            // Items are matched by the element name of each property. Only the first matching
            // branch raises an event.
            if (e.Status.IsNamed(() => Status))
            {
                if (OnEventStatusChanged != null)
                    OnEventStatusChanged(this, e.ToBooleanStatusEventArgs());
                // The flag is re-derived after the status handlers run, so a NotEvaluable change
                // is announced after OnEventStatusChanged.
                EvaluateNotEvaluableStatus();
            }
            else if (e.Status.IsNamed(() => AlarmStatus))
            {
                if (OnAlarmStatusChanged != null)
                    OnAlarmStatusChanged(this, e.ToEnumStatusEventArgs<AlarmStatusType>());
            }
            else if (e.Status.IsNamed(() => AssignedBy))
            {
                if (OnAssignedByStatusChanged != null)
                    OnAssignedByStatusChanged(this, e.ToGuidStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => ManagedBy))
            {
                if (OnManagedByStatusChanged != null)
                    OnManagedByStatusChanged(this, e.ToGuidStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => Alarmed))
            {
                if (OnAlarmedStatusChanged != null)
                    OnAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => Assigned))
            {
                if (OnAssignedStatusChanged != null)
                    OnAssignedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => Managed))
            {
                if (OnManagedStatusChanged != null)
                    OnManagedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            // Runs for every notification, including names that none of the branches matched.
            base.FireOnStatusChanged(e);
        }

        private void EvaluateNotEvaluableStatus()
        {
            // A missing status item, or one whose type is Undefined, marks the event not
            // evaluable, and any other type clears the flag.
            IStatus statusStatus = GetStatus(() => Status);
            if (statusStatus != null)
            {
                if (statusStatus.Type == StatusType.Undefined)
                    NotEvaluable = true;
                else
                    NotEvaluable = false;
            }
            else
                NotEvaluable = true;
        }

        #endregion Internal notifiers firers

        #region Events

        /// <summary>
        /// Raised by FireOnPrivilegeChanged for the privilege with the matching element name.
        /// </summary>
        public event PrivilegeChangedEventHandler OnAssignAlarmPrivilegeChanged;
        public event PrivilegeChangedEventHandler OnManualTriggerPrivilegeChanged;

        #endregion Events

        #region Privileges accessors

        [ElementName("assign_alarm")]
        public bool IsAssignAlarmPrivilegeAcquired
        {
            // Privilege state is looked up by the property's element name in the base resource.
            get { return IsPrivilegeAcquired(() => IsAssignAlarmPrivilegeAcquired); }
        }

        [ElementName("manual_trigger")]
        public bool IsManualTriggerPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsManualTriggerPrivilegeAcquired); }
        }

        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            // Uses the same name matching as statuses, and the base class still receives every
            // privilege change after the specific event.
            if (e.Privilege.IsNamed(() => IsAssignAlarmPrivilegeAcquired))
            {
                if (OnAssignAlarmPrivilegeChanged != null)
                    OnAssignAlarmPrivilegeChanged(this, e);
            }
            else if (e.Privilege.IsNamed(() => IsManualTriggerPrivilegeAcquired))
            {
                if (OnManualTriggerPrivilegeChanged != null)
                    OnManualTriggerPrivilegeChanged(this, e);
            }
            base.FireOnPrivilegeChanged(e);
        }

        #endregion Privileges accessors

        public Task<ActivateAlarmResult> ActivateAlarm()
        {
            // The request is built by a delegate using this resource's uid, and the callback maps
            // the packet outcome into an ActivateAlarmResult.
            return PacketsManager.SendPacket<ActivateAlarmResult, ActivateAlarmAnswer>(client, () => new ActivateAlarmRequest(Uid), result =>
            {
                // A null answer becomes NoAnswer rather than being dereferenced. Otherwise the
                // answer's result code and details build the result.
                if (result.PacketAnswer != null)
                {
                    var opResultDetails = result.PacketAnswer.Details;
                    return ActivateAlarmResult.FromAnswer(result.PacketAnswer.Result, (OpResultDetails)opResultDetails);
                }
                else
                {
                    return ActivateAlarmResult.NoAnswer();
                }
            });
        }
    }
}
