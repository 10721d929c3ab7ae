/*
 * Wraps an alarm status packet as read-only properties. Each property reads one named field
 * through GetFieldOr with a fixed fallback: zero, empty Guid or string, Unknown,
 * DateTime.MinValue, or an empty pair or dictionary.
 */
namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;

    public class AlarmStatus : InterModulePacket
    {

        /// <summary>
        /// Reads the field named key, not one named after the property.
        /// </summary>
        public long AlarmsKey { get { return GetFieldOr("key", 0L); } }

        /// <summary>The alarm's event.</summary>

        public System.Guid Alarm { get { return GetFieldOr("alarm", System.Guid.Empty); } }

        public string Category { get { return GetFieldOr("category", string.Empty); } }

        public AlarmStatusType Status { get { return GetFieldOr("status", AlarmStatusType.Unknown); } }

        /// <summary>
        /// Falls back to DateTime.MinValue, as do the assigned and ack timestamps.
        /// </summary>
        public System.DateTime SignaledTimestamp { get { return GetFieldOr("signaled", System.DateTime.MinValue); } }

        public System.DateTime AssignedTimestamp { get { return GetFieldOr("assigned", System.DateTime.MinValue); } }

        public System.DateTime AckTimestamp { get { return GetFieldOr("ack", System.DateTime.MinValue); } }

        /// <summary>
        /// The fallback is a default KeyValuePair whose Key is Guid.Empty and whose Value is null.
        /// </summary>
        public System.Collections.Generic.KeyValuePair<System.Guid, string> Assigner { get { return GetFieldOr("assigner", new System.Collections.Generic.KeyValuePair<System.Guid, string>()); } }

        public System.Collections.Generic.KeyValuePair<System.Guid, string> Assignee { get { return GetFieldOr("assignee", new System.Collections.Generic.KeyValuePair<System.Guid, string>()); } }

        /// <summary>The resources the alarm is about (uid and name).</summary>

        public System.Collections.Generic.Dictionary<System.Guid, string> Resources { get { return GetFieldOr("resources", new System.Collections.Generic.Dictionary<System.Guid, string>()); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmStatus((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmStatus*)packet); }

        unsafe internal AlarmStatus(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmStatus* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*) packet)
        {
        }
    }
}
