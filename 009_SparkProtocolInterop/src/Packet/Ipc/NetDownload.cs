using System;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetDownload : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetDownload((Spark.Protocol.cppWrapper.Packet.Ipc.NetDownload*)packet); }

		public enum ContentType: int
		{
			None            = 0,
			Configuration   = 1
		}

		public unsafe NetDownload(
			Guid uid, ContentType type
			) :
			base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.NetDownload* block = (Spark.Protocol.cppWrapper.Packet.Ipc.NetDownload*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.NetDownload* packet;
				try
				{
					if(block != null)
					{
						packet = Module1.ConstructNetDownload(block, Convert.ToUid(uid), (Spark.Protocol.Packet.Ipc.NetDownload.ContentType)type);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.NetDownload*)0L;
						constructed = true;
					}
				}
				finally
				{
					if (!constructed)
						Module1.delete((void*)block, 24ul);
				}
				m_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet;
				completed = true;
			}
			finally
			{
				if (!completed)
					base.Dispose(true);
			}
		}

		internal unsafe NetDownload(Spark.Protocol.cppWrapper.Packet.Ipc.NetDownload* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
