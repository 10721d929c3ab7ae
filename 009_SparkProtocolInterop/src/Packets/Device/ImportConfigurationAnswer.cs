using System;
using Spark.Protocol.cppWrapper.Packets.Device;
using System.Runtime.InteropServices;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device
{
	public class ImportConfigurationAnswer : Spark.Protocol.Interop.Packets.Device.ImportConfiguration
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new ImportConfigurationAnswer((Spark.Protocol.cppWrapper.Packets.Device.ImportConfigurationAnswer*)packet); }

		public unsafe ImportConfigurationAnswer(Spark.Protocol.Interop.Packets.Device.ImportConfiguration request, [MarshalAs(UnmanagedType.U1)] System.Boolean result, Spark.Protocol.Interop.Packets.Device.OpResultDetails details) : base((Spark.Protocol.cppWrapper.Packets.Device.ImportConfiguration*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packets.Device.ImportConfigurationAnswer* memory = (Spark.Protocol.cppWrapper.Packets.Device.ImportConfigurationAnswer*)global::Module1.@new(24);
				bool initialized = false;
				Spark.Protocol.cppWrapper.Packets.Device.ImportConfigurationAnswer* native_packet;
				try
				{
					if (memory == null)
					{
						native_packet = null;
						initialized = true;
					}
					else
					{
						native_packet = global::Module1.read_import_config_answer_packet_data_pdetails(memory, (Spark.Protocol.cppWrapper.Packets.Device.ImportConfiguration*)(request.m_packet), result, (Spark.Protocol.Packets.Device.opresult_details_t)(details));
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
		internal unsafe ImportConfigurationAnswer(Spark.Protocol.cppWrapper.Packets.Device.ImportConfigurationAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Device.ImportConfiguration*)packet)
		{}
		internal unsafe ImportConfigurationAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Device.ImportConfiguration*)(packet.m_packet))
		{}
	}
}
