/*
 * Wraps a packet that ends a log download, either from its own native pointer or by sharing the
 * native pointer of an already wrapped packet. It adds no members.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class LogDownloadComplete : Packet
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogDownloadComplete((Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadComplete*)packet); }

        unsafe internal LogDownloadComplete(Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadComplete* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }

        unsafe internal LogDownloadComplete(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(packet.m_packet)
        {
        }
    }
}
