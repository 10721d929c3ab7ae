/*
 * Builds an alarm acknowledgement through the InterModulePacket constructor, using the type's wire
 * id and three empty Guids. It then stores the alarm, type, steps and comment with SetField.
 */
namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;

    public class AlarmAckRequest : InterModulePacket
    {

        public AlarmAckRequest(System.Guid alarm, AcknowledgeType type, System.Collections.Generic.Dictionary<ushort, bool> steps, string comment)

            : base(WireIdOf(typeof(AlarmAckRequest)), System.Guid.Empty, System.Guid.Empty, System.Guid.Empty)

        {

            SetField("alarm", alarm);

            SetField("type", type);

            SetField("steps", steps);

            SetField("comment", comment);

        }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmAckRequest((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckRequest*)packet); }

        // Nested Types
        public enum AcknowledgeType
        {
            /// <summary>
            /// The values are explicit and not consecutive, so keep each number when adding or
            /// reordering members.
            /// </summary>
            Acknowledge = 16,
            FalseAlarm = 80,
            ForcedClosure = 144
        }

        unsafe internal AlarmAckRequest(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckRequest* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*) packet)
        {
        }
    }
}
