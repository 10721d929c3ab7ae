/*
 * Read-only alarm status record exposed as IAlarmStatus. It holds the alarm's identity, category
 * and state, and the times it was signaled, assigned and closed. It also names the user who
 * assigned it, the user it went to, and the resources it affects.
 */
using System;
using System.Collections.Generic;
using Spark.Client.Sdk.Export.Factories;

namespace Spark.Client.Sdk.Export
{
    internal class AlarmStatus : IAlarmStatus
    {
        public IClientSdk Client { get; }
        public IModule Module { get; }
        public long Id { get; }
        public Guid Uid { get; }
        public string Category { get; }
        public AlarmStatusType Status { get; }
        public bool IsActive { get; }
        public DateTime SignaledTime { get; }
        public DateTime AssignedTime { get; }
        public DateTime ClosedTime { get; }
        public bool AcousticFeedback { get; }
        public IAlarmUser Assigner { get; }
        public IAlarmUser Assignee { get; }
        public IEnumerable<IAlarmResource> Resources { get; }
    }
}
