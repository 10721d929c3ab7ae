using Spark.Protocol.cppWrapper.Packets.Device;
namespace Spark.Protocol.Interop.Packets.Device
{
	public class GetDnsSettingsAnswer : Spark.Protocol.Interop.Packets.Device.GetDnsSettings
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new GetDnsSettingsAnswer((Spark.Protocol.cppWrapper.Packets.Device.GetDnsSettingsAnswer*)packet); }

		internal unsafe GetDnsSettingsAnswer(Spark.Protocol.cppWrapper.Packets.Device.GetDnsSettingsAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Device.GetDnsSettings*)packet)
		{}
		internal unsafe GetDnsSettingsAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Device.GetDnsSettings*)(packet.m_packet))
		{}
	}
}
