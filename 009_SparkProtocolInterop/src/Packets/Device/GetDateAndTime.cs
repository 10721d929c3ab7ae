using System;

using Spark.Protocol.cppWrapper.Packets.Device;
using Spark.Protocol.Interop;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device
{
    public class GetDateAndTime : InterModulePacket
    {
        public GetDateAndTime(Guid device) : this(device, Guid.Empty, Guid.Empty) { }

        public DeviceDateTimeResult Result { get { return GetFieldOr("result", DeviceDateTimeResult.Unresponsive); } }

        public DateTime DateTime { get { return GetFieldOr("datetime", DateTime.MinValue); } }

        public DeviceDateTimeSyncType SyncType { get { return GetFieldOr("sync", default(DeviceDateTimeSyncType)); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new GetDateAndTime((Spark.Protocol.cppWrapper.Packets.Device.GetDateAndTime*)packet); }

        public unsafe GetDateAndTime(Guid device, Guid src_module, Guid dst_module) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)null)
        {
            bool completed = false;
            try {
                Spark.Protocol.cppWrapper.Packets.Device.GetDateAndTime* memory = (Spark.Protocol.cppWrapper.Packets.Device.GetDateAndTime*)global::Module1.@new(24);
                bool initialized = false;
                Spark.Protocol.cppWrapper.Packets.Device.GetDateAndTime* native_packet;
                try {
                    if (memory == null) {
                        native_packet = null;
                        initialized = true;
                    } else {
                        boost.uuids.uuid device_id = Spark.Protocol.Interop.Convert.ToUid(device);
                        boost.uuids.uuid src_id = Spark.Protocol.Interop.Convert.ToUid(src_module);
                        boost.uuids.uuid dst_id = Spark.Protocol.Interop.Convert.ToUid(dst_module);
                        native_packet = global::Module1.read_date_and_time_packet_data(memory, device_id, src_id, dst_id);
                        initialized = true;
                    }
                } finally {
                    if ((initialized == false)) {
                        global::Module1.delete(memory, 24);
                    }
                }
                this.m_packet = ((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)(native_packet));
                completed = true;
            } finally {
                if ((completed == false)) {
                    base.Dispose(true);
                }
            }
        }

        internal unsafe GetDateAndTime(Spark.Protocol.cppWrapper.Packets.Device.GetDateAndTime* packet) : base(((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)(packet)))
        {
        }
    }
}
