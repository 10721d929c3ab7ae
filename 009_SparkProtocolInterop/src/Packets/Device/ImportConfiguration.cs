using System;
using Spark.Protocol.cppWrapper.Packets.Device;
using System.Runtime.InteropServices;
using Spark.Protocol.Interop;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device
{
	public class ImportConfiguration : Spark.Protocol.Interop.Packet.Ipc.InterModulePacket
	{
	    public bool Result { get { return GetFieldOr("result", false); } }

	    public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new ImportConfiguration((Spark.Protocol.cppWrapper.Packets.Device.ImportConfiguration*)packet); }

		public unsafe ImportConfiguration(System.Guid device_uid, byte[] data, uint size, System.Guid src_module, System.Guid dst_module) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)null)
		{
			bool completed = false;
			try
			{

				byte* buffer = null;
				Spark.Protocol.cppWrapper.Packets.Device.ImportConfiguration* memory;
				Spark.Protocol.cppWrapper.Packets.Device.ImportConfiguration* native_packet = null;

				int length = data.Length;

				if (length > 0)
				{
					buffer = (byte*)global::Module1.new_array((ulong)length);
					Spark.Protocol.Interop.Convert.ToByteArray(data, buffer);
				}


				memory = (Spark.Protocol.cppWrapper.Packets.Device.ImportConfiguration*)global::Module1.@new(24);

				bool initialized = false;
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
						native_packet = global::Module1.read_import_config_packet_data(memory, device_id, buffer, size, src_id, dst_id);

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
				global::Module1.delete_array(buffer);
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
		internal unsafe ImportConfiguration(Spark.Protocol.cppWrapper.Packets.Device.ImportConfiguration* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet)
		{}
	}
}
