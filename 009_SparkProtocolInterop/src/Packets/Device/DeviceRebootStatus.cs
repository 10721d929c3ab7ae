/*
 * Reboot progress states; an unset value reads as Unknown.
 */
namespace Spark.Protocol.Interop.Packets.Device
{
    public enum DeviceRebootStatus
    {
        Unknown = 0,
        InProgress = 1,
        Completed = 2
    }
}
