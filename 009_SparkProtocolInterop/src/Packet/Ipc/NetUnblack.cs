namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetUnblack : Spark.Protocol.Interop.Packet
	{
		internal unsafe NetUnblack(Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblack* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
