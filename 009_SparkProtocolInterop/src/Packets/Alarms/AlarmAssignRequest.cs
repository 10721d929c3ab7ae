namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;

    public class AlarmAssignRequest : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmAssignRequest((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignRequest*)packet); }

        unsafe internal AlarmAssignRequest(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignRequest* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*) packet)
        {
        }
    }
}
