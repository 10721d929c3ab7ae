namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetAdd : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetAdd((Spark.Protocol.cppWrapper.Packet.Ipc.NetAdd*)packet); }

		internal unsafe NetAdd(Spark.Protocol.cppWrapper.Packet.Ipc.NetAdd* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
