using System;
using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetRestore : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetRestore((Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore*)packet); }

		public unsafe NetRestore(
			Guid receiver, [MarshalAs(UnmanagedType.U1)] bool hardreset
			) :
			base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore* block = (Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore* packet;
				try
				{
					if(block != null)
					{
						boost.uuids.uuid uid = Convert.ToUid(receiver);
						packet = Module1.ConstructNetRestore(block, uid, hardreset);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore*)0L;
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

		internal unsafe NetRestore(Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
