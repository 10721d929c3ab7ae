namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class UnlinkTokens : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new UnlinkTokens((Spark.Protocol.cppWrapper.Packet.Ipc.UnlinkTokens*)packet); }

		internal unsafe UnlinkTokens(Spark.Protocol.cppWrapper.Packet.Ipc.UnlinkTokens* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
