namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class Authenticate : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new Authenticate((Spark.Protocol.cppWrapper.Packet.Ipc.Authenticate*)packet); }

		internal unsafe Authenticate(Spark.Protocol.cppWrapper.Packet.Ipc.Authenticate* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
