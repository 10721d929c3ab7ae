namespace Spark.Protocol.Interop.Packets.Device
{
    public enum DeviceFirmwareUpgradeResult
    {
        Success = 0,
        Disconnected = 1,
        Failure = 2,
        // the name 003 tests: the node took the upgrade, which then runs on the device
        Sent = Success
    }
}
