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
			bool flag = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore* packet = (Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore*)Module1.@new(24ul);
				bool flag2 = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore* packet2;
				try
				{
					if(packet != null)
					{
						boost.uuids.uuid uid = Convert.ToUid(receiver);
						packet2 = Module1.akkx(packet, uid, hardreset);
						flag2 = true;
					}
					else
					{
						packet2 = (Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore*)0L;
						flag2 = true;
					}
				}
				finally
				{
					if (!flag2)
						Module1.delete((void*)packet, 24ul);
				}
				m_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet2;
				flag = true;
			}
			finally
			{
				if (!flag)
					base.Dispose(true);
			}
		}

		internal unsafe NetRestore(Spark.Protocol.cppWrapper.Packet.Ipc.NetRestore* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
