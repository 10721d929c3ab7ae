using Spark.Protocol.cppWrapper.Packets.Device;
namespace Spark.Protocol.Interop.Packets.Device
{
	public class GetNtpSettingsAnswer : Spark.Protocol.Interop.Packets.Device.GetNtpSettings
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new GetNtpSettingsAnswer((Spark.Protocol.cppWrapper.Packets.Device.GetNtpSettingsAnswer*)packet); }

		internal unsafe GetNtpSettingsAnswer(Spark.Protocol.cppWrapper.Packets.Device.GetNtpSettingsAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Device.GetNtpSettings*)packet)
		{}
		internal unsafe GetNtpSettingsAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Device.GetNtpSettings*)(packet.m_packet))
		{}
	}
}
