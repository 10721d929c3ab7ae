using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetAddAnswer : NetAdd
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetAddAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.NetAddAnswer*)packet); }

		public unsafe NetAddAnswer(
			NetAdd request, [MarshalAs(UnmanagedType.U1)] bool result
			) :
			base((Spark.Protocol.cppWrapper.Packet.Ipc.NetAdd*)0L)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.NetAddAnswer* block = (Spark.Protocol.cppWrapper.Packet.Ipc.NetAddAnswer*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.NetAddAnswer* packet;
				try
				{
					if(block != null)
					{
						packet = Module1.ConstructNetAddAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.NetAdd*)request.m_packet, result);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.NetAddAnswer*)0L;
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

		internal unsafe NetAddAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetAddAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetAdd*)packet)
		)	{ }

		internal unsafe NetAddAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetAdd*)packet.m_packet)
		)	{ }
	}
}
