/*
 * Alarm trigger kinds; Default and Manual take implicit values 1 and 2.
 */
namespace Spark.Protocol.Interop.Packets.Alarms
{
    public enum AlarmsTriggerType
    {
        Undefined = 0,
        Default,
        Manual
    }
}
