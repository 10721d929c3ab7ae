namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class LinkTokens : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LinkTokens((Spark.Protocol.cppWrapper.Packet.Ipc.LinkTokens*)packet); }

		internal unsafe LinkTokens(Spark.Protocol.cppWrapper.Packet.Ipc.LinkTokens* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
