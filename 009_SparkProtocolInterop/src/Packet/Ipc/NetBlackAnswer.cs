using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetBlackAnswer : NetBlack
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetBlackAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.NetBlackAnswer*)packet); }

		public unsafe NetBlackAnswer(
			NetBlack request, [MarshalAs(UnmanagedType.U1)] bool result
			) :
			base((Spark.Protocol.cppWrapper.Packet.Ipc.NetBlack*)0L)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.NetBlackAnswer* block = (Spark.Protocol.cppWrapper.Packet.Ipc.NetBlackAnswer*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.NetBlackAnswer* packet;
				try
				{
					if(block != null)
					{
						packet = Module1.ConstructNetBlackAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.NetBlack*)request.m_packet, result);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.NetBlackAnswer*)0L;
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

		internal unsafe NetBlackAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetBlackAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetBlack*)packet)
		)	{ }

		internal unsafe NetBlackAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetBlack*)packet.m_packet)
		)	{ }
	}
}
