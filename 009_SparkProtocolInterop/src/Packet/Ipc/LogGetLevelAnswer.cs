namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class LogGetLevelAnswer : LogGetLevel
    {
        unsafe internal LogGetLevelAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevelAnswer* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevel*) packet)
        {
        }

        unsafe internal LogGetLevelAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevel*)packet.m_packet)
        {
        }
    }
}
