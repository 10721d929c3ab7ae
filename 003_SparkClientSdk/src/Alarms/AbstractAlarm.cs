/*
 * Defines the shared state of an alarm as properties that only code in the same assembly can set.
 * Subclasses supply the owning client and module. They also carry out the status refresh and the
 * acknowledge, assign and being-managed requests, each of which returns a detailed result
 * asynchronously.
 */
namespace Spark.Client.Sdk.Alarms
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public abstract class AbstractAlarm : IAlarm
    {
        #region Public properties

        public abstract IClientSdk Client { get; }

        public abstract IModule Module { get; }

        public long Id { get; internal set; }

        public Guid Uid { get; internal set; }

        public string Name { get; internal set; }

        public IEvent Event { get; internal set; }

        public string Category { get; internal set; }

        public AlarmStatusType Status { get; internal set; }

        /// <summary>
        /// Computed from Status on every read. Signaled, Assigned and BeingManaged count as active
        /// and every other status counts as inactive, so nothing needs updating when Status
        /// changes.
        /// </summary>
        public Boolean IsActive { get { return this.Status == AlarmStatusType.Signaled || this.Status == AlarmStatusType.Assigned || this.Status == AlarmStatusType.BeingManaged; } }

        public DateTime SignaledTime { get; internal set; }

        public DateTime AssignedTime { get; internal set; }

        public DateTime ClosedTime { get; internal set; }

        public UInt16 Priority { get; internal set; }

        public Boolean AcousticFeedback { get; internal set; }

        public IAlarmUser Assigner { get; internal set; }

        public IAlarmUser Assignee { get; internal set; }

        public IEnumerable<IAlarmAction> Actions { get; internal set; }

        public IEnumerable<IAlarmTarget> Targets { get; internal set; }

        public IEnumerable<IAlarmResource> Resources { get; internal set; }

        /// <summary>
        /// The steps of procedure associated with the alarm.
        /// </summary>
        public IEnumerable<IAlarmStep> StepsDescription { get; internal set; }

        #endregion Public properties
        #region Constructors

        protected AbstractAlarm()
        { }
        #endregion Constructors
        #region Public methods

        /// <summary>
        /// The base class never writes the properties above itself; their internal setters are left
        /// to subclasses and other assembly code, such as an implementation of this method.
        /// </summary>
        public abstract void UpdateFromAlarmStatus(IAlarmStatus alarmStatus);

        public abstract Task<AlarmRequestDetailedResult> Ack(AcknowledgeType ackType, String comment);

        public abstract Task<AlarmRequestDetailedResult> AssignTo(Guid assigneeUid, String comment);

        public abstract Task<AlarmRequestDetailedResult> BeingManaged();

        #endregion Public methods
    }
}
