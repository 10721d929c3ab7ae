/*
 * Discovery iteration modes: Default 0, Iterative 1, and OneShot 2.
 */
namespace Spark.Protocol.Interop.Packets.Device.Discovery
{
    public enum DiscoveryIterationType
    {
        Default = 0,
        Iterative = 1,
        OneShot = 2
    }
}
