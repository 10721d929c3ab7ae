/*
 * Turns one alarm history record from the protocol layer into a read-only log entry. Status is a
 * plain numeric cast into AlarmStatusType. The assignee and the operator are each wrapped in an
 * AlarmUser, which asks the client SDK for the matching user.
 */
using Spark.Protocol.Interop.Packets.Alarms;
using System;

namespace Spark.Client.Sdk.Alarms
{
    internal class AlarmLog : IAlarmLog
    {
        public long Id { get; }
        public Guid Uid { get; }
        public AlarmStatusType Status { get; }
        public IAlarmUser Assignee { get; }
        public DateTime Timestamp { get; }
        public IAlarmUser Operator { get; }
        public string Comment { get; }

        public AlarmLog(IClientSdk clientSdk, Spark.Protocol.Interop.Packets.Alarms.AlarmsHistoryRecordType alarmsHistoryRecordType)
        {
            Id = alarmsHistoryRecordType.AlarmRefKey;
            Uid = alarmsHistoryRecordType.Alarm.Key;
            // The record's numeric status is reinterpreted as-is, so a value with no named member
            // still comes through unchanged.
            Status = (AlarmStatusType)alarmsHistoryRecordType.Status;
            Assignee = new AlarmUser(clientSdk, alarmsHistoryRecordType.Assignee);
            Timestamp = alarmsHistoryRecordType.Timestamp;
            Operator = new AlarmUser(clientSdk, alarmsHistoryRecordType.Operator);
            Comment = alarmsHistoryRecordType.Comment;
        }
    }
}
