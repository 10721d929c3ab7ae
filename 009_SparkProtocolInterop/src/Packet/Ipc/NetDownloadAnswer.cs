namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetDownloadAnswer : NetDownload
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetDownloadAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.NetDownloadAnswer*)packet); }

		internal unsafe NetDownloadAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetDownloadAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetDownload*)packet)
		)	{ }

		internal unsafe NetDownloadAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetDownload*)packet.m_packet)
		)	{ }
	}
}
