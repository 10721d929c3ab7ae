using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetRestoreAnswer : NetRestore
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetRestoreAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.NetRestoreAnswer*)packet); }

		public unsafe NetRestoreAnswer(
			NetRestore request, [MarshalAs(UnmanagedType.U1)] bool result
			) :
			base((Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore*)0L)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.NetRestoreAnswer* block = (Spark.Protocol.cppWrapper.Packet.Ipc.NetRestoreAnswer*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.NetRestoreAnswer* packet;
				try
				{
					if(block != null)
					{
						packet = Module1.ConstructNetRestoreAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore*)request.m_packet, result);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.NetRestoreAnswer*)0L;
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

		internal unsafe NetRestoreAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetRestoreAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore*)packet)
		)	{ }

		internal unsafe NetRestoreAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore*)packet.m_packet)
		)	{ }
	}
}
