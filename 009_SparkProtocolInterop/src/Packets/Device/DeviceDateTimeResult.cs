namespace Spark.Protocol.Interop.Packets.Device
{
    public enum DeviceDateTimeResult
    {
        NotSupported = 0,
        Success = 1,
        Error = 2,
        // the device did not answer
        Unresponsive = 3
    }
}
