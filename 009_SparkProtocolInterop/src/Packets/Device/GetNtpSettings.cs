using System;
using Spark.Protocol.Packets.Device;
using Spark.Protocol.Interop.Packet.Ipc;
namespace Spark.Protocol.Interop.Packets.Device
{
	public class GetNtpSettings : Spark.Protocol.Interop.Packet.Ipc.InterModulePacket
	{
	    public GetNtpSettings(System.Guid device) : this(device, System.Guid.Empty, System.Guid.Empty) { }

	    public DeviceNtpResult Result { get { return GetFieldOr("result", DeviceNtpResult.Error); } }

	    public System.Collections.Generic.List<string> ManualServers { get { return GetFieldOr<System.Collections.Generic.List<string>>("manual_servers", null) ?? new System.Collections.Generic.List<string>(); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new GetNtpSettings((Spark.Protocol.cppWrapper.Packets.Device.GetNtpSettings*)packet); }

		public unsafe GetNtpSettings(System.Guid device, System.Guid src_module, System.Guid dst_module) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packets.Device.GetNtpSettings* memory = (Spark.Protocol.cppWrapper.Packets.Device.GetNtpSettings*)Module1.@new(24);
				bool initialized = false;
				Spark.Protocol.cppWrapper.Packets.Device.GetNtpSettings* native_packet;
				try
				{
					if (memory == null)
					{
						native_packet = null;
						initialized = true;
					}
					else
					{
						boost.uuids.uuid device_id = Spark.Protocol.Interop.Convert.ToUid(device);
						boost.uuids.uuid src_id = Spark.Protocol.Interop.Convert.ToUid(src_module);
						boost.uuids.uuid dst_id = Spark.Protocol.Interop.Convert.ToUid(dst_module);
						native_packet = Module1.read_ntp_settings_packet_data(memory, device_id, src_id, dst_id);
						initialized = true;
					}
				}
				finally
				{
					if (!initialized)
					{
						Module1.delete(memory, 24);
					}
				}
				this.m_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)native_packet;
				completed = true;
			}
			finally
			{
				if (!completed)
				{
					base.Dispose(true);
				}
			}
		}
		internal unsafe GetNtpSettings(Spark.Protocol.cppWrapper.Packets.Device.GetNtpSettings* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet)
		{}
	}
}
