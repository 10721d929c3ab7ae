namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;

    public class AlarmBeingManaged : InterModulePacket
    {
        unsafe internal AlarmBeingManaged(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmBeingManaged* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*) packet)
        {
        }
    }
}
