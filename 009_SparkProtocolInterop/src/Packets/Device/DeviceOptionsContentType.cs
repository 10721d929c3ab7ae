namespace Spark.Protocol.Interop.Packets.Device
{
    public enum DeviceOptionsContentType
    {
        None = 0,
        XML = 1,
        // the name 003 tests before it reads the content as the options' XML document
        DevicePTZControllerChannel = XML
    }
}
