using System;
using Spark.Protocol.cppWrapper.Packets.Device;
namespace Spark.Protocol.Interop.Packets.Device
{
	public class FirmwareUpgradeStatus : Spark.Protocol.Interop.Packet.Ipc.InterModulePacket
	{
	    public FirmwareUpgradeStatus(System.Guid device) : this(device, System.Guid.Empty, System.Guid.Empty) { }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new FirmwareUpgradeStatus((Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeStatus*)packet); }

		public unsafe FirmwareUpgradeStatus(System.Guid device, System.Guid src_module, System.Guid dst_module) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeStatus* memory = (Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeStatus*)Module1.@new(24);
				bool initialized = false;
				Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeStatus* native_packet;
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
						native_packet = Module1.read_firmware_upgrade_status_packet_data(memory, device_id, src_id, dst_id);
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
		internal unsafe FirmwareUpgradeStatus(Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeStatus* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet)
		{}
	}
}
