/*
 * Wraps one step of a log download, either from its own native pointer or by sharing the native
 * pointer of an already wrapped packet. It adds no members.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class LogDownloadStep : Packet
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogDownloadStep((Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadStep*)packet); }

        unsafe internal LogDownloadStep(Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadStep* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }

        unsafe internal LogDownloadStep(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(packet.m_packet)
        {
        }
    }
}
