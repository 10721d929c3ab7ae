using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetUnblackAnswer : NetUnblack
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetUnblackAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblackAnswer*)packet); }

		public unsafe NetUnblackAnswer(
			NetUnblack request, [MarshalAs(UnmanagedType.U1)] bool result
			) :
			base((Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblack*)0L)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblackAnswer* block = (Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblackAnswer*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblackAnswer* packet;
				try
				{
					if(block != null)
					{
						packet = Module1.ConstructNetUnblackAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblack*)request.m_packet, result);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblackAnswer*)0L;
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

		internal unsafe NetUnblackAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblackAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblack*)packet)
		)	{ }
	
		internal unsafe NetUnblackAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetUnblack*)packet.m_packet)
		)	{ }
}
}
