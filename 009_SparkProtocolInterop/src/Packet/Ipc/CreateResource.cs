namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class CreateResource : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new CreateResource((Spark.Protocol.cppWrapper.Packet.Ipc.CreateResource*)packet); }

		internal unsafe CreateResource(Spark.Protocol.cppWrapper.Packet.Ipc.CreateResource* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
