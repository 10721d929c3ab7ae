namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetUnblack : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetUnblack((Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblack*)packet); }

		internal unsafe NetUnblack(Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblack* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
