namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetDelete: Spark.Protocol.Interop.Packet
	{
		internal unsafe NetDelete(Spark.Protocol.cppWrapper.Packet.Ipc.NetDelete* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		){ }
	}
}
