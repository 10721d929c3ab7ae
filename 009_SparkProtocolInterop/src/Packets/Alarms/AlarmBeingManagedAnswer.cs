namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;

    public class AlarmBeingManagedAnswer : AlarmBeingManaged
    {
        unsafe internal AlarmBeingManagedAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmBeingManagedAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmBeingManaged*) packet)
        {
        }

        unsafe internal AlarmBeingManagedAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmBeingManaged*)packet.m_packet)
        {
        }
    }
}
