namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetAdd : Spark.Protocol.Interop.Packet
	{
		internal unsafe NetAdd(Spark.Protocol.cppWrapper.Packet.Ipc.NetAdd* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
