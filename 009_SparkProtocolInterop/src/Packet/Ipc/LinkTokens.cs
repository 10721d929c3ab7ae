namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class LinkTokens : Spark.Protocol.Interop.Packet
	{
		internal unsafe LinkTokens(Spark.Protocol.cppWrapper.Packet.Ipc.LinkTokens* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
