namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class SyncTokenPrivileges : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SyncTokenPrivileges((Spark.Protocol.cppWrapper.Packet.Ipc.SyncTokenPrivileges*)packet); }

		public enum SyncReason: int
		{
			Expired = -1,
			Unknown = 0,
			Update  = 1,
			Ping    = 2
		}

		internal unsafe SyncTokenPrivileges(
			Spark.Protocol.cppWrapper.Packet.Ipc.SyncTokenPrivileges* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
