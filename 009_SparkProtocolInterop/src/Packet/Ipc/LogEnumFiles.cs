using System;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class LogEnumFiles : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogEnumFiles((Spark.Protocol.cppWrapper.Packet.Ipc.LogEnumFiles*)packet); }

		public unsafe LogEnumFiles(Guid uid) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.LogEnumFiles* block = (Spark.Protocol.cppWrapper.Packet.Ipc.LogEnumFiles*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.LogEnumFiles* packet;
				try
				{
					if(block != null)
					{
						packet = Module1.ConstructLogEnumFiles(block, Convert.ToUid(uid));
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.LogEnumFiles*)0L;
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

		internal unsafe LogEnumFiles(Spark.Protocol.cppWrapper.Packet.Ipc.LogEnumFiles* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}

	public class LogEnumFilesAnswer : LogEnumFiles
	{
	    public bool Result { get { return GetFieldOr("result", false); } }

	    /// <summary>The node's log files and their sizes.</summary>
	    public System.Collections.Generic.Dictionary<string, uint> Files { get { return GetFieldOr<System.Collections.Generic.Dictionary<string, uint>>("files", null) ?? new System.Collections.Generic.Dictionary<string, uint>(); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogEnumFilesAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.LogEnumFilesAnswer*)packet); }

		internal unsafe LogEnumFilesAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.LogEnumFilesAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.LogEnumFiles*)packet)
		)	{ }

		internal unsafe LogEnumFilesAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.LogEnumFiles*)packet.m_packet)
		)	{ }
	}
}
