using System;

using System.Runtime.InteropServices;

using Spark.Protocol.Packets.Device;

namespace Spark.Protocol.Interop.Packets.Device
{
	public class ExportConfigurationAnswer : Spark.Protocol.Interop.Packets.Device.ExportConfiguration
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new ExportConfigurationAnswer((Spark.Protocol.cppWrapper.Packets.Device.ExportConfigurationAnswer*)packet); }

		public unsafe ExportConfigurationAnswer(ExportConfiguration request, byte[] data, uint size, [MarshalAs(UnmanagedType.U1)] bool result, OpResultDetails details) : base((Spark.Protocol.cppWrapper.Packets.Device.ExportConfiguration*)null)
		{
			bool completed = false;
			try
			{
				byte* buffer = null;
				Spark.Protocol.cppWrapper.Packets.Device.ExportConfigurationAnswer* memory;
				Spark.Protocol.cppWrapper.Packets.Device.ExportConfigurationAnswer* native_packet = null;

				int length = data.Length;

				if (length > 0)
				{
					buffer = (byte*)global::Module1.new_array((ulong)length);
					Spark.Protocol.Interop.Convert.ToByteArray(data, buffer);
				}
				

				memory = (Spark.Protocol.cppWrapper.Packets.Device.ExportConfigurationAnswer*)global::Module1.@new(24);
				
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
						native_packet = global::Module1.read_export_config_answer_packet_data_pdetails(memory, (Spark.Protocol.cppWrapper.Packets.Device.ExportConfiguration*)(request.m_packet), buffer, size, result, (Spark.Protocol.Packets.Device.opresult_details_t)(details));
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
		internal unsafe ExportConfigurationAnswer(Spark.Protocol.cppWrapper.Packets.Device.ExportConfigurationAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Device.ExportConfiguration*)packet)
		{}
		internal unsafe ExportConfigurationAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Device.ExportConfiguration*)(packet.m_packet))
		{}
	}
}
