/*
 * Plain data holder for one alarm history record, with public fields and no behaviour. Reference
 * fields stay null until assigned.
 */
namespace Spark.Protocol.Interop.Packets.Alarms
{
    using System;
    using System.Collections.Generic;

    public class AlarmsHistoryRecordType
    {
        public long Key;
        public long AlarmRefKey;
        public KeyValuePair<Guid, string> Alarm;
        public AlarmStatusType Status;
        public DateTime Timestamp;
        public KeyValuePair<Guid, string> Operator;
        public KeyValuePair<Guid, string> Assignee;
        public string Comment;
    }
}
