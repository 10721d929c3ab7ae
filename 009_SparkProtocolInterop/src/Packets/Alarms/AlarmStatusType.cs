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
    }
}
