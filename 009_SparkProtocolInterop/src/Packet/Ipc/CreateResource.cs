namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class CreateResource : Spark.Protocol.Interop.Packet
	{
		internal unsafe CreateResource(Spark.Protocol.cppWrapper.Packet.Ipc.CreateResource* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
