namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetUpload: Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetUpload((Spark.Protocol.cppWrapper.Packet.Ipc.NetUpload*)packet); }

		public enum ContentType: int
		{
			None            = 0,
			Configuration   = 1
		}

		internal unsafe NetUpload(Spark.Protocol.cppWrapper.Packet.Ipc.NetUpload* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
