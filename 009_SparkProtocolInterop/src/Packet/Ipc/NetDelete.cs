namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetDelete: Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetDelete((Spark.Protocol.cppWrapper.Packet.Ipc.NetDelete*)packet); }

		internal unsafe NetDelete(Spark.Protocol.cppWrapper.Packet.Ipc.NetDelete* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		){ }
	}
}
