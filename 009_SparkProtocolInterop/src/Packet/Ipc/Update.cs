namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class Update : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new Update((Spark.Protocol.cppWrapper.Packet.Ipc.Update*)packet); }

		public enum UpdateContent: int
		{
			Empty           = 0,
			Info            = 1,
			Schema          = 2,
			Config          = 3,
			Privileges      = 5,
			FullStatuses    = 6,
			UpdatedStatuses = 7
		}

		public enum UpdateReason : int
		{
			None        = 0,
			NodeAppeared= 1,
			NodeExpired = 2,
			NodeUpdate  = 3
		}

		internal unsafe Update(Spark.Protocol.cppWrapper.Packet.Ipc.Update* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
