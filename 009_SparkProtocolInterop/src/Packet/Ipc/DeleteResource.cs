using System;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class DeleteResource : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DeleteResource((Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResource*)packet); }

		public unsafe DeleteResource(Guid resourceuid) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResource* block = (Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResource*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResource* packet;
				try
				{
					if(block != null)
					{
						boost.uuids.uuid uid = Convert.ToUid(resourceuid);
						packet = Module1.ConstructDeleteResource(block, uid);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResource*)0L;
						constructed = true;
					}
				}
				finally
				{
					if(!constructed)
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

		internal unsafe DeleteResource(Spark.Protocol.cppWrapper.Packet.Ipc.DeleteResource* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
