/*
 * Date-time sync modes for a device: Manual is 0, NTP is 1.
 */
namespace Spark.Protocol.Interop.Packets.Device
{
    public enum DeviceDateTimeSyncType
    {
        Manual = 0,
        NTP = 1
    }
    
}
