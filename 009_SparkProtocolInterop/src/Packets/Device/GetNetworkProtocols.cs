using System;
using Spark.Protocol.Packets.Device;
using Spark.Protocol.Interop.Packet.Ipc;
namespace Spark.Protocol.Interop.Packets.Device
{
	public class GetNetworkProtocols : Spark.Protocol.Interop.Packet.Ipc.InterModulePacket
	{
	    public System.Collections.Generic.Dictionary<DeviceNetworkProtocolName, DeviceNetworkProtocolInfo> Result { get { return GetFieldOr<System.Collections.Generic.Dictionary<DeviceNetworkProtocolName, DeviceNetworkProtocolInfo>>("result", null) ?? new System.Collections.Generic.Dictionary<DeviceNetworkProtocolName, DeviceNetworkProtocolInfo>(); } }

	    public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new GetNetworkProtocols((Spark.Protocol.cppWrapper.Packets.Device.GetNetworkProtocols*)packet); }

		public unsafe GetNetworkProtocols(System.Guid device_uid, System.Guid src_module, System.Guid dst_module) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packets.Device.GetNetworkProtocols* memory = (Spark.Protocol.cppWrapper.Packets.Device.GetNetworkProtocols*)Module1.@new(24);
				bool initialized = false;
				Spark.Protocol.cppWrapper.Packets.Device.GetNetworkProtocols* native_packet;
				try
				{
					if (memory == null)
					{
						native_packet = null;
						initialized = true;
					}
					else
					{
						boost.uuids.uuid device_id = Spark.Protocol.Interop.Convert.ToUid(device_uid);
						boost.uuids.uuid src_id = Spark.Protocol.Interop.Convert.ToUid(src_module);
						boost.uuids.uuid dst_id = Spark.Protocol.Interop.Convert.ToUid(dst_module);
						native_packet = Module1.read_get_net_prot_packet_data(memory, device_id, src_id, dst_id);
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
		internal unsafe GetNetworkProtocols(Spark.Protocol.cppWrapper.Packets.Device.GetNetworkProtocols* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet)
		{}
	}
}
