namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class DeleteResourceAnswer : DeleteResource
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DeleteResourceAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResourceAnswer*)packet); }

		internal unsafe DeleteResourceAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResourceAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResource*)packet)
		)	{ }

		internal unsafe DeleteResourceAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResource*)packet.m_packet)
		)	{ }
	}
}
