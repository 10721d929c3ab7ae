namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;

    public class AlarmAckRequest : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmAckRequest((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckRequest*)packet); }

        // Nested Types
        public enum AcknowledgeType
        {
            Acknowledge = 16,
            FalseAlarm = 80,
            ForcedClosure = 144
        }

        unsafe internal AlarmAckRequest(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckRequest* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*) packet)
        {
        }
    }
}
