namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class LogGetLevelAnswer : LogGetLevel
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogGetLevelAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevelAnswer*)packet); }

        unsafe internal LogGetLevelAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevelAnswer* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevel*) packet)
        {
        }

        unsafe internal LogGetLevelAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevel*)packet.m_packet)
        {
        }
    }
}
