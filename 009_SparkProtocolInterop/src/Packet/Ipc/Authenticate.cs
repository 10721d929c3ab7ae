namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class Authenticate : Spark.Protocol.Interop.Packet
	{
		internal unsafe Authenticate(Spark.Protocol.cppWrapper.Packet.Ipc.Authenticate* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
