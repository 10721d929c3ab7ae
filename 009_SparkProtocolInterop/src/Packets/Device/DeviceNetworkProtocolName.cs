/*
 * Network protocol names for a device: HTTP 0, HTTPS 1, RTSP 2.
 */
namespace Spark.Protocol.Interop.Packets.Device
{
    public enum DeviceNetworkProtocolName
    {
        HTTP = 0,
        HTTPS = 1,
        RTSP = 2
    }
}
