/*
 * Plain data holder for one alarm record, with public fields and no constructor or behaviour.
 */
namespace Spark.Protocol.Interop.Packets.Alarms
{
    using System;
    using System.Collections.Generic;

    public class AlarmsRecordType
    {
        public long Key;
        public KeyValuePair<Guid, string> Alarm;
        public DateTime BeginTimestamp;
        public DateTime EndTimestamp;
        public string Category;
        public AlarmStatusType Status;
        public ushort Priority;
        /// <summary>
        /// These dictionaries stay null until assigned, since nothing creates them.
        /// </summary>
        public Dictionary<Guid, string> Resources;
        public Dictionary<Guid, string> Targets;
        public Dictionary<Guid, string> Receivers;
        public Dictionary<Guid, string> Actions;
        public AlarmsTriggerType Trigger;
        public KeyValuePair<Guid, string> Assigner;
        public KeyValuePair<Guid, string> Assignee;
        public Dictionary<ushort, string> StepsDescription;
        public Dictionary<ushort, bool> StepsResolution;
    }
}
