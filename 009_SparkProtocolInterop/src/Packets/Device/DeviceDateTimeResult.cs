namespace Spark.Protocol.Interop.Packets.Device
{
    public enum DeviceDateTimeResult
    {
        NotSupported = 0,
        Success = 1,
        Error = 2
    }
}
