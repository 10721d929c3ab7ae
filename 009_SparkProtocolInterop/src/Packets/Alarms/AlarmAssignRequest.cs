/*
 * Builds an alarm assignment through the InterModulePacket constructor, using the type's wire id
 * and empty Guids. It then sets the alarm, assigner, assignee and comment fields by name.
 */
namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;

    public class AlarmAssignRequest : InterModulePacket
    {

        public AlarmAssignRequest(System.Guid alarm, System.Guid assigner, System.Guid assignee, string comment)

            : base(WireIdOf(typeof(AlarmAssignRequest)), System.Guid.Empty, System.Guid.Empty, System.Guid.Empty)

        {

            // The fields are set after the base constructor has built the native packet.
            SetField("alarm", alarm);

            SetField("assigner", assigner);

            SetField("assignee", assignee);

            SetField("comment", comment);

        }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmAssignRequest((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignRequest*)packet); }

        unsafe internal AlarmAssignRequest(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignRequest* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*) packet)
        {
        }
    }
}
