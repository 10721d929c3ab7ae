/*
 * Wraps a log download answer, either from its own native pointer or by reusing the native pointer
 * of an already wrapped packet. It adds no fields or behaviour.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class LogDownloadAnswer : Packet
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogDownloadAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadAnswer*)packet); }

        unsafe internal LogDownloadAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadAnswer* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }

        unsafe internal LogDownloadAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(packet.m_packet)
        {
        }
    }
}
