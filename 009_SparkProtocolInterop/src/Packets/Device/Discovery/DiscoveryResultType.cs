namespace Spark.Protocol.Interop.Packets.Device.Discovery
{
    public enum DiscoveryResultType
    {
        None = 0,
        Iteration = 1,
        Completed = 2,
        Aborted = 3
    }
}
