using System;
using Spark.Protocol.Interop.Common;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetInvite : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetInvite((Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite*)packet); }

		public unsafe NetInvite(
			Guid receiver, NetworkInvitationConfiguration rule
			) :
			base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite* block = (Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite* packet;
				try
				{
					if(block != null)
					{
						boost.uuids.uuid uid = Convert.ToUid(receiver);
						packet = Module1.ConstructNetInvite(block, uid, rule.m_configuration);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite*)0L;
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

		internal unsafe NetInvite(Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite* packet)
			: base(((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet))
		{ }
	}
}
