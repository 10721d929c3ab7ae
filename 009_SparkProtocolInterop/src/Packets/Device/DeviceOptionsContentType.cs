namespace Spark.Protocol.Interop.Packets.Device
{
    public enum DeviceOptionsContentType
    {
        None = 0,
        XML = 1
    }
}
