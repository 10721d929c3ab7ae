namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class LogDownloadStep : Packet
    {
        unsafe internal LogDownloadStep(Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadStep* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }

        unsafe internal LogDownloadStep(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(packet.m_packet)
        {
        }
    }
}
