/*
 * Firmware upgrade progress states; an unset value reads as Unknown.
 */
namespace Spark.Protocol.Interop.Packets.Device
{
    public enum DeviceFirmwareUpgradeStatus
    {
        Unknown = 0,
        InProgress = 1,
        Complete = 2,
        Error = 3
    }
}
