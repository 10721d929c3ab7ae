namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetBlack : Spark.Protocol.Interop.Packet
	{
		internal unsafe NetBlack(Spark.Protocol.cppWrapper.Packet.Ipc.NetBlack* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
