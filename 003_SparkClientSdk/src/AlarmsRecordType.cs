/*
 * Two plain data records whose setters are internal, so only SDK code fills them. One describes an
 * alarm occurrence with its begin and end times, trigger and several Guid-keyed maps; the other is
 * an alarm history entry with a timestamp, an operator and a comment.
 */
namespace Spark.Client.Sdk
{
    using System;
    using System.Collections.Generic;

    public class AlarmsRecordType
    {
        public IAlarmStatus Alarm { get; internal set; }
        public DateTime BeginTimestamp { get; internal set; }
        public DateTime EndTimestamp { get; internal set; }
        /// <summary>
        /// Each of these maps is keyed by Guid and holds a string value.
        /// </summary>
        public Dictionary<Guid, String> Resources { get; internal set; }
        public Dictionary<Guid, String> Targets { get; internal set; }
        public Dictionary<Guid, String> Receivers { get; internal set; }
        public Dictionary<Guid, String> Actions { get; internal set; }
        public AlarmsTriggerType Trigger { get; internal set; }
    }

    public class AlarmsHistoryRecordType
    {
        public IAlarm Alarm { get; internal set; }
        public DateTime Timestamp { get; internal set; }
        public KeyValuePair<Guid, String> Operator { get; internal set; }
        public string Comment { get; internal set; }
    }
}
