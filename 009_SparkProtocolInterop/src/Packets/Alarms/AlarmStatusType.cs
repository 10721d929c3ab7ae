namespace Spark.Protocol.Interop.Packets.Alarms
{
    public enum AlarmStatusType
    {
        Unknown = 1,
        Signaled = 2,
        Assigned = 4,
        BeingManaged = 8,
        Acknowledged = 16,
        AutoAck = 48,
        FalseAlarm = 80,
        ForcedClosure = 144,
        // names 003 queries with: no status, and the active ones (signaled, assigned, being managed)
        None = 0,
        for_approve = Signaled,
        for_fix = Assigned,
        for_processing = BeingManaged,
    }
}
