namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetDownloadAnswer : NetDownload
	{
		internal unsafe NetDownloadAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetDownloadAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetDownload*)packet)
		)	{ }

		internal unsafe NetDownloadAnswer(Spark.Protocol.Interop.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetDownload*)packet.m_packet)
		)	{ }
	}
}
