using Spark.Protocol.cppWrapper.Packets.Device;
namespace Spark.Protocol.Interop.Packets.Device
{
	public class SetNtpSettingsAnswer : Spark.Protocol.Interop.Packets.Device.SetNtpSettings
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetNtpSettingsAnswer((Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettingsAnswer*)packet); }

		public unsafe SetNtpSettingsAnswer(Spark.Protocol.Interop.Packets.Device.SetNtpSettings request, Spark.Protocol.Interop.Packets.Device.DeviceNtpResult result) : base((Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettings*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettingsAnswer* memory = (Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettingsAnswer*)Module1.@new(24);
				bool initialized = false;
				Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettingsAnswer* native_packet;
				try
				{
					if (memory == null)
					{
						native_packet = null;
						initialized = true;
					}
					else
					{
						native_packet = Module1.create_set_ntp_settings_answer_packet(memory, (Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettings*)(request.m_packet), (Spark.Protocol.Packets.Device.ntp_result_t)result);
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
		internal unsafe SetNtpSettingsAnswer(Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettingsAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettings*)packet)
		{}
		internal unsafe SetNtpSettingsAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettings*)packet.m_packet)
		{}
	}
}
