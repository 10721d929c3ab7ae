using System;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class CreateResourceAnswer : CreateResource
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new CreateResourceAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.CreateResourceAnswer*)packet); }

		public unsafe CreateResourceAnswer(
			CreateResource request,	Guid result
			) :
			base((Spark.Protocol.cppWrapper.Packet.Ipc.CreateResource*)0L)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.CreateResourceAnswer* block = (Spark.Protocol.cppWrapper.Packet.Ipc.CreateResourceAnswer*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.CreateResourceAnswer* packet;
				try
				{
					if(block != null)
					{
						boost.uuids.uuid uid = Convert.ToUid(result); 
						packet = Module1.ConstructCreateResourceAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.CreateResource*)request.m_packet, uid);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.CreateResourceAnswer*)0L;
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

		internal unsafe CreateResourceAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.CreateResourceAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.CreateResource*)packet)
		)	{ }

		internal unsafe CreateResourceAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.CreateResource*)packet.m_packet)
		)	{ }
	}
}
