namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class UnlinkTokens : Spark.Protocol.Interop.Packet
	{
		internal unsafe UnlinkTokens(Spark.Protocol.cppWrapper.Packet.Ipc.UnlinkTokens* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
