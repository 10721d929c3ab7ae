namespace Spark.Protocol.Interop.Packets.Device.Discovery
{
    public enum DiscoveryResultType
    {
        None = 0,
        Iteration = 1,
        Completed = 2,
        Aborted = 3,
        // the kinds of entry an iteration reports, as 003 reads them
        ManagedDevice = 4,
        NonManagedDevice = 5
    }
}
