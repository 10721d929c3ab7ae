using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetDeleteAnswer : NetDelete
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetDeleteAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.NetDeleteAnswer*)packet); }

		public unsafe NetDeleteAnswer(
			NetDelete request, [MarshalAs(UnmanagedType.U1)] bool result
			) :
			base((Spark.Protocol.cppWrapper.Packet.Ipc.NetDelete*)0L)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.NetDeleteAnswer* block = (Spark.Protocol.cppWrapper.Packet.Ipc.NetDeleteAnswer*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.NetDeleteAnswer* packet;
				try
				{
					if(block != null)
					{
						packet = Module1.ConstructNetDeleteAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.NetDelete*)request.m_packet, result);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.NetDeleteAnswer*)0L;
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

		internal unsafe NetDeleteAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetDeleteAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetDelete*)packet)
		)	{ }

		internal unsafe NetDeleteAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetDelete*)packet.m_packet)
		)	{ }
	}
}
