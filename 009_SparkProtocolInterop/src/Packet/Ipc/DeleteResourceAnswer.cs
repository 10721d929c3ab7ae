namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class DeleteResourceAnswer : DeleteResource
	{
		internal unsafe DeleteResourceAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResourceAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResource*)packet)
		)	{ }

		internal unsafe DeleteResourceAnswer(Spark.Protocol.Interop.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResource*)packet.m_packet)
		)	{ }
	}
}
