using System;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Alarms
{
    public class UserAlarmsQueryAnswer : UserAlarmsQueryRequest
    {
        /// <summary>The alarms the user is assigned or may handle inside the asked range.</summary>
        public System.Collections.Generic.IEnumerable<AlarmsRecordType> Result { get { return GetFieldOr<System.Collections.Generic.IEnumerable<AlarmsRecordType>>("result", null) ?? new AlarmsRecordType[0]; } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new UserAlarmsQueryAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe UserAlarmsQueryAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base((Spark.Protocol.cppWrapper.Packets.Alarms.UserAlarmsQueryRequest*)packet) { }
    }

    public class AlarmsHistoryQueryRequest : InterModulePacket
    {

        public AlarmsHistoryQueryRequest(DateTime begin, DateTime end, Guid src_module, Guid dst_module)

            : base(WireIdOf(typeof(AlarmsHistoryQueryRequest)), src_module, dst_module, Guid.Empty)

        {

            SetField("begin", begin);

            SetField("end", end);

        }


        /// <summary>The alarms (events) whose history is asked; none asks for all.</summary>

        public System.Collections.Generic.List<Guid> Alarms { get { return GetFieldOr<System.Collections.Generic.List<Guid>>("alarms", null); } set { SetField("alarms", value); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmsHistoryQueryRequest((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe AlarmsHistoryQueryRequest(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class AlarmsHistoryQueryAnswer : AlarmsHistoryQueryRequest
    {

        public System.Collections.Generic.IEnumerable<AlarmsHistoryRecordType> Result { get { return GetFieldOr<System.Collections.Generic.IEnumerable<AlarmsHistoryRecordType>>("result", null) ?? new AlarmsHistoryRecordType[0]; } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmsHistoryQueryAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe AlarmsHistoryQueryAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class AlarmsQueryRequest : InterModulePacket
    {

        public AlarmsQueryRequest(DateTime begin, DateTime end, Guid src_module, Guid dst_module)

            : base(WireIdOf(typeof(AlarmsQueryRequest)), src_module, dst_module, Guid.Empty)

        {

            SetField("begin", begin);

            SetField("end", end);

        }


        public DateTime Begin { get { return GetFieldOr("begin", DateTime.MinValue); } set { SetField("begin", value); } }

        public DateTime End { get { return GetFieldOr("end", DateTime.MaxValue); } set { SetField("end", value); } }

        /// <summary>The alarm of that key only (0: any).</summary>

        public long AlarmsKey { get { return GetFieldOr("key", 0L); } set { SetField("key", value); } }

        public System.Collections.Generic.List<Guid> AckBy { get { return GetFieldOr<System.Collections.Generic.List<Guid>>("ackby", null); } set { SetField("ackby", value); } }

        public System.Collections.Generic.KeyValuePair<DateTime, DateTime> AckTimestamps { get { return GetFieldOr("acktimestamps", new System.Collections.Generic.KeyValuePair<DateTime, DateTime>(DateTime.MinValue, DateTime.MaxValue)); } set { SetField("acktimestamps", value); } }

        public System.Collections.Generic.List<Guid> Alarms { get { return GetFieldOr<System.Collections.Generic.List<Guid>>("alarms", null); } set { SetField("alarms", value); } }

        public System.Collections.Generic.List<Guid> Assignees { get { return GetFieldOr<System.Collections.Generic.List<Guid>>("assignees", null); } set { SetField("assignees", value); } }

        public System.Collections.Generic.List<string> Categories { get { return GetFieldOr<System.Collections.Generic.List<string>>("categories", null); } set { SetField("categories", value); } }

        public Tuple<ushort, ushort> PriorityRange { get { return GetFieldOr<Tuple<ushort, ushort>>("priority", null); } set { SetField("priority", value); } }

        public System.Collections.Generic.List<Guid> Resources { get { return GetFieldOr<System.Collections.Generic.List<Guid>>("resources", null); } set { SetField("resources", value); } }

        public System.Collections.Generic.List<AlarmStatusType> AlarmStatuses { get { return GetFieldOr<System.Collections.Generic.List<AlarmStatusType>>("statuses", null); } set { SetField("statuses", value); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmsQueryRequest((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe AlarmsQueryRequest(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class AlarmsQueryAnswer : AlarmsQueryRequest
    {

        /// <summary>The alarms that match the query.</summary>

        public System.Collections.Generic.IEnumerable<AlarmsRecordType> Result { get { return GetFieldOr<System.Collections.Generic.IEnumerable<AlarmsRecordType>>("result", null) ?? new AlarmsRecordType[0]; } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmsQueryAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe AlarmsQueryAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class ActivateAlarmRequest : InterModulePacket
    {

        public ActivateAlarmRequest(Guid evnt)

            : base(WireIdOf(typeof(ActivateAlarmRequest)), Guid.Empty, Guid.Empty, Guid.Empty)

        {

            SetField("event", evnt);

        }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new ActivateAlarmRequest((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe ActivateAlarmRequest(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class ActivateAlarmAnswer : ActivateAlarmRequest
    {

        public bool Result { get { return GetFieldOr("result", false); } }


        public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new ActivateAlarmAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe ActivateAlarmAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class NearbyAlarmForResourceRequest : InterModulePacket
    {

        public NearbyAlarmForResourceRequest(short direction, DateTime now, Guid resource, Guid src_module, Guid dst_module)

            : base(WireIdOf(typeof(NearbyAlarmForResourceRequest)), src_module, dst_module, Guid.Empty)

        {

            SetField("direction", direction);

            SetField("now", now);

            SetField("resource", resource);

        }


        public System.Collections.Generic.List<Guid> Alarms { get { return GetFieldOr<System.Collections.Generic.List<Guid>>("alarms", null); } set { SetField("alarms", value); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NearbyAlarmForResourceRequest((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe NearbyAlarmForResourceRequest(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class NearbyAlarmForResourceAnswer : NearbyAlarmForResourceRequest
    {
        /// <summary>The nearest alarm in the asked direction, none when not found.</summary>
        public AlarmsRecordType Result { get { return GetFieldOr<AlarmsRecordType>("alarm", null); } }

        public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NearbyAlarmForResourceAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe NearbyAlarmForResourceAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }
}
