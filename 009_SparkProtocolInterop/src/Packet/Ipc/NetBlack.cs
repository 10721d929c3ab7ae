namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetBlack : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetBlack((Spark.Protocol.cppWrapper.Packet.Ipc.NetBlack*)packet); }

		internal unsafe NetBlack(Spark.Protocol.cppWrapper.Packet.Ipc.NetBlack* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
