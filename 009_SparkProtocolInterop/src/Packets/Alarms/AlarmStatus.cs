namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;

    public class AlarmStatus : InterModulePacket
    {
        unsafe internal AlarmStatus(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmStatus* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*) packet)
        {
        }
    }
}
