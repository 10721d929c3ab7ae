/*
 * Factory reset kinds; Hard is zero, so it is the default value.
 */
namespace Spark.Protocol.Interop.Packets.Device
{
    public enum DeviceFactoryDefaultsType
    {
        Hard = 0,
        Soft = 1
    }
}
