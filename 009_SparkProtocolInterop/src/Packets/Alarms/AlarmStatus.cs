namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;

    public class AlarmStatus : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmStatus((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmStatus*)packet); }

        unsafe internal AlarmStatus(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmStatus* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*) packet)
        {
        }
    }
}
