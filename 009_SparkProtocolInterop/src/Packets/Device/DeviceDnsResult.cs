/*
 * DNS operation outcomes; zero means NotSupported, and success is 1.
 */
namespace Spark.Protocol.Interop.Packets.Device
{
    public enum DeviceDnsResult
    {
        NotSupported = 0,
        Success = 1,
        Failure = 2,
        Error = 3
    }
}
