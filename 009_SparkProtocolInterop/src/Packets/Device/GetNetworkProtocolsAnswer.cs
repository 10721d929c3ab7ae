using Spark.Protocol.cppWrapper.Packets.Device;
namespace Spark.Protocol.Interop.Packets.Device
{
	public class GetNetworkProtocolsAnswer : Spark.Protocol.Interop.Packets.Device.GetNetworkProtocols
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new GetNetworkProtocolsAnswer((Spark.Protocol.cppWrapper.Packets.Device.GetNetworkProtocolsAnswer*)packet); }

		internal unsafe GetNetworkProtocolsAnswer(Spark.Protocol.cppWrapper.Packets.Device.GetNetworkProtocolsAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Device.GetNetworkProtocols*)packet)
		{}
		internal unsafe GetNetworkProtocolsAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Device.GetNetworkProtocols*)(packet.m_packet))
		{}
	}
}
