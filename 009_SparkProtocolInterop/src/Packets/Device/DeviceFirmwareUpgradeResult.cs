namespace Spark.Protocol.Interop.Packets.Device
{
    public enum DeviceFirmwareUpgradeResult
    {
        Success = 0,
        Disconnected = 1,
        Failure = 2,
        // the upgrade was handed to the device
        Sent = 3
    }
}
