/*
 * Host identifier lookup details; None is zero, the others explain failures.
 */
namespace Spark.Protocol.Interop.Packets.License
{
    public enum HostIdDetails
    {
        None = 0,
        VirtualMachine = 1,
        Unavailable = 2,
        UnknownError = 3
    }
}
