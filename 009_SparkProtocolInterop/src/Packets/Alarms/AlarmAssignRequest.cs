namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;

    public class AlarmAssignRequest : InterModulePacket
    {
        unsafe internal AlarmAssignRequest(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignRequest* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*) packet)
        {
        }
    }
}
