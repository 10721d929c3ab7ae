using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class SetResourceAnswer : SetResource
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetResourceAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.SetResourceAnswer*)packet); }

		public unsafe SetResourceAnswer(
			SetResource request, [MarshalAs(UnmanagedType.U1)] bool result
			) :
			base((Spark.Protocol.cppWrapper.Packet.Ipc.SetResource*)0L)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.SetResourceAnswer* block = (Spark.Protocol.cppWrapper.Packet.Ipc.SetResourceAnswer*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.SetResourceAnswer* packet;
				try
				{
					if(block != null)
					{
						packet = Module1.ConstructSetResourceAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.SetResource*)request.m_packet, result);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.SetResourceAnswer*)0L;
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

		internal unsafe SetResourceAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.SetResourceAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.SetResource*)packet)
		)	{ }

		internal unsafe SetResourceAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.SetResource*)packet.m_packet)
		)	{ }
	}
}
