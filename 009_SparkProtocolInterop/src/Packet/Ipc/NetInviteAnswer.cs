using System;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetInviteAnswer : NetInvite
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetInviteAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.NetInviteAnswer*)packet); }

		public unsafe NetInviteAnswer(
			NetInvite request, Guid result, ulong details
			) :
			base((Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite*)0L)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.NetInviteAnswer* block = (Spark.Protocol.cppWrapper.Packet.Ipc.NetInviteAnswer*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.NetInviteAnswer* packet;
				try
				{
					if(block != null)
					{
						boost.uuids.uuid uid = Convert.ToUid(result);
						packet = Module1.ConstructNetInviteAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite*)request.m_packet, uid, details);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.NetInviteAnswer*)0L;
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

		internal unsafe NetInviteAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetInviteAnswer* packet): base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite*)packet)
		)	{ }

		internal unsafe NetInviteAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet): base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite*)packet.m_packet)
		)	{ }
	}
}
