using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetUploadAnswer: NetUpload
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetUploadAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.NetUploadAnswer*)packet); }

		public unsafe NetUploadAnswer(
			NetUpload request, [MarshalAs(UnmanagedType.U1)] bool result
			) :
			base((Spark.Protocol.cppWrapper.Packet.Ipc.NetUpload*)0L)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.NetUploadAnswer* block = (Spark.Protocol.cppWrapper.Packet.Ipc.NetUploadAnswer*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.NetUploadAnswer* packet;
				try
				{
					if(block != null)
					{
						packet = Module1.ConstructNetUploadAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.NetUpload*)request.m_packet, result);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.NetUploadAnswer*)0L;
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

		internal unsafe NetUploadAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetUploadAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetUpload*)packet)
		)	{ }

		internal unsafe NetUploadAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetUpload*)packet.m_packet)
		)	{ }
	}
}
