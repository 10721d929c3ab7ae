/*
 * Builds a packet naming one alarm through the InterModulePacket constructor, with the type's wire
 * id and empty Guids, then sets the alarm field. Create wraps an existing native pointer.
 */
namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;

    public class AlarmBeingManaged : InterModulePacket
    {

        public AlarmBeingManaged(System.Guid alarm)

            : base(WireIdOf(typeof(AlarmBeingManaged)), System.Guid.Empty, System.Guid.Empty, System.Guid.Empty)

        {

            SetField("alarm", alarm);

        }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmBeingManaged((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmBeingManaged*)packet); }

        unsafe internal AlarmBeingManaged(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmBeingManaged* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*) packet)
        {
        }
    }
}
