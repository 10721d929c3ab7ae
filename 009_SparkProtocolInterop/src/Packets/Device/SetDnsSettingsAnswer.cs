using Spark.Protocol.cppWrapper.Packets.Device;
namespace Spark.Protocol.Interop.Packets.Device
{
	public class SetDnsSettingsAnswer : Spark.Protocol.Interop.Packets.Device.SetDnsSettings
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetDnsSettingsAnswer((Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettingsAnswer*)packet); }

		public unsafe SetDnsSettingsAnswer(Spark.Protocol.Interop.Packets.Device.SetDnsSettings request, Spark.Protocol.Interop.Packets.Device.DeviceDnsResult result) : base((Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettings*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettingsAnswer* memory = (Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettingsAnswer*)Module1.@new(24);
				bool initialized = false;
				Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettingsAnswer* native_packet;
				try
				{
					if (memory == null)
					{
						native_packet = null;
						initialized = true;
					}
					else
					{
						native_packet = Module1.create_set_dns_settings_answer_packet(memory, (Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettings*)(request.m_packet), (Spark.Protocol.Packets.Device.dns_result_t)result);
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
		internal unsafe SetDnsSettingsAnswer(Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettingsAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettings*)packet)
		{}
		internal unsafe SetDnsSettingsAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettings*)packet.m_packet)
		{}
	}
}
