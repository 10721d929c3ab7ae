/*
 * Wraps a protocol alarm status packet in a read-only IAlarmStatus snapshot. The constructor
 * copies the packet's key, alarm uid, category, status and timestamps, wraps the assigner,
 * assignee and each resource in client objects, and looks up the alarm's event resource through
 * the client to get its acoustic-feedback flag. Only IsActive is worked out again on each read,
 * from Status.
 */
using System;
using System.Collections.Generic;
using Spark.Client.Sdk.Alarms;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Packets.Alarms;

namespace Spark.Client.Sdk.Protocol
{
    internal class AlarmStatus : IAlarmStatus
    {
        private readonly SparkProtocolClientSdk clientSdk;
        private readonly Module module;

        public long Id { get; }
        
        public Guid Uid
        {
            get;
        }

        public string Category { get; }

        public AlarmStatusType Status { get; }

        public bool IsActive
        {
            // Signaled, Assigned and BeingManaged count as active; any other value, including a
            // raw number with no enum member, reads as inactive.
            get { return Status == AlarmStatusType.Signaled || Status == AlarmStatusType.Assigned || Status == AlarmStatusType.BeingManaged; }
        }

        public DateTime SignaledTime { get; }

        public DateTime AssignedTime { get; }

        public DateTime ClosedTime { get; }

        public bool AcousticFeedback { get; }

        public IAlarmUser Assigner { get; }

        public IAlarmUser Assignee { get; }

        public IEnumerable<IAlarmResource> Resources { get; }

        public AlarmStatus(SparkProtocolClientSdk clientSdk, Module module, Spark.Protocol.Interop.Packets.Alarms.AlarmStatus alarmStatus)
        {
            this.clientSdk = clientSdk;
            this.module = module;

            Id = alarmStatus.AlarmsKey;
            Uid = alarmStatus.Alarm;
            Category = alarmStatus.Category;
            // A plain numeric cast: a packet status with no matching AlarmStatusType member is
            // kept as that raw number rather than rejected.
            Status = (AlarmStatusType)alarmStatus.Status;
            SignaledTime = alarmStatus.SignaledTimestamp;
            AssignedTime = alarmStatus.AssignedTimestamp;
            // ClosedTime is filled from the packet's acknowledgement timestamp.
            ClosedTime = alarmStatus.AckTimestamp;

            Assigner = new AlarmUser(clientSdk, alarmStatus.Assigner);
            Assignee = new AlarmUser(clientSdk, alarmStatus.Assignee);

            // If the client holds no Event for this Uid, or that event has no alarm,
            // AcousticFeedback stays false.
            var alarm = clientSdk.GetInnerResource<Event>(Uid)?.Alarm;
            if (alarm != null)
            {
                AcousticFeedback = alarm.AcousticFeedback;
            }

            var resources = new List<AlarmResource>();
            // Only the values of the packet's resource pairs are wrapped; the keys are dropped.
            alarmStatus.Resources.ForEach(pair => { resources.Add(new AlarmResource(clientSdk, pair.Value)); });

            Resources = resources;
        }

        public IClientSdk Client
        {
            get { return clientSdk; }
        }

        public IModule Module
        {
            get { return module; }
        }
    }
}
