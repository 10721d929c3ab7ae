using System;
using Spark.Protocol.Packets.Device;
using Spark.Protocol.Interop.Packet.Ipc;
namespace Spark.Protocol.Interop.Packets.Device
{
	public class GetDnsSettings : Spark.Protocol.Interop.Packet.Ipc.InterModulePacket
	{
	    public GetDnsSettings(System.Guid device) : this(device, System.Guid.Empty, System.Guid.Empty) { }

	    public DeviceDnsResult Result { get { return GetFieldOr("result", DeviceDnsResult.Error); } }

	    public bool UseDhcp { get { return GetFieldOr("use_dhcp", false); } }

	    public System.Collections.Generic.List<string> DhcpServers { get { return GetFieldOr<System.Collections.Generic.List<string>>("dhcp_servers", null) ?? new System.Collections.Generic.List<string>(); } }

	    public System.Collections.Generic.List<string> ManualServers { get { return GetFieldOr<System.Collections.Generic.List<string>>("manual_servers", null) ?? new System.Collections.Generic.List<string>(); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new GetDnsSettings((Spark.Protocol.cppWrapper.Packets.Device.GetDnsSettings*)packet); }

		public unsafe GetDnsSettings(System.Guid device, System.Guid src_module, System.Guid dst_module) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packets.Device.GetDnsSettings* memory = (Spark.Protocol.cppWrapper.Packets.Device.GetDnsSettings*)Module1.@new(24);
				bool initialized = false;
				Spark.Protocol.cppWrapper.Packets.Device.GetDnsSettings* native_packet;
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
						native_packet = Module1.read_dns_settings_packet_data(memory, device_id, src_id, dst_id);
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
		internal unsafe GetDnsSettings(Spark.Protocol.cppWrapper.Packets.Device.GetDnsSettings* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet)
		{}
	}
}
