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
				Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite* packet = (Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite* packet2;
				try
				{
					if(packet != null)
					{
						boost.uuids.uuid uid = Convert.ToUid(receiver);
						packet2 = Module1.ConstructNetInvite(packet, uid, rule.m_configuration);
						constructed = true;
					}
					else
					{
						packet2 = (Spark.Protocol.cppWrapper.Packet.Ipc.NetInvite*)0L;
						constructed = true;
					}
				}
				finally
				{
					if (!constructed)
						Module1.delete((void*)packet, 24ul);
				}
				m_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet2;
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
