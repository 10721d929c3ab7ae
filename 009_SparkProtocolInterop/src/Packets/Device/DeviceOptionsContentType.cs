namespace Spark.Protocol.Interop.Packets.Device
{
    public enum DeviceOptionsContentType
    {
        None = 0,
        XML = 1,
        // the content kind 003 asks for: the device's PTZ controllers and channels
        DevicePTZControllerChannel = 2
    }
}
