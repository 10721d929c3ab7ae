namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class SetResource : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetResource((Spark.Protocol.cppWrapper.Packet.Ipc.SetResource*)packet); }

		internal unsafe SetResource(Spark.Protocol.cppWrapper.Packet.Ipc.SetResource* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
