using System;
using Spark.Protocol.cppWrapper.Packets.Device;
using System.Runtime.InteropServices;
using Spark.Protocol.Interop;
using Spark.Protocol.Interop.Packet.Ipc;


namespace Spark.Protocol.Interop.Packets.Device
{
	public class ExportConfiguration : Spark.Protocol.Interop.Packet.Ipc.InterModulePacket
	{
	    /// <summary>Copies the exported configuration into the buffer (when given and large enough); returns its size.</summary>
	    public uint GetData(byte[] buffer) { return CopyData(buffer); }

	    public bool Result { get { return GetFieldOr("result", false); } }

	    public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new ExportConfiguration((Spark.Protocol.cppWrapper.Packets.Device.ExportConfiguration*)packet); }

		public unsafe ExportConfiguration(System.Guid device_uid, System.Guid src_module, System.Guid dst_module) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packets.Device.ExportConfiguration* memory = (Spark.Protocol.cppWrapper.Packets.Device.ExportConfiguration*)global::Module1.@new(24);
				bool initialized = false;
				Spark.Protocol.cppWrapper.Packets.Device.ExportConfiguration* native_packet;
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
						native_packet = global::Module1.read_export_configuration_packet_data(memory, device_id, src_id, dst_id);
						initialized = true;
					}
				}
				finally
				{
					if (!initialized)
					{
						global::Module1.delete(memory, 24);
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
		internal unsafe ExportConfiguration(Spark.Protocol.cppWrapper.Packets.Device.ExportConfiguration* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet)
		{}
	}

    
}
