namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class SetResource : Spark.Protocol.Interop.Packet
	{
		internal unsafe SetResource(Spark.Protocol.cppWrapper.Packet.Ipc.SetResource* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
