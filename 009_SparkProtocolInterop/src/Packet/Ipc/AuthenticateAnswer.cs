namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class AuthenticateAnswer : Authenticate
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AuthenticateAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.AuthenticateAnswer*)packet); }

		internal unsafe AuthenticateAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.AuthenticateAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Authenticate*)packet)
		)	{ }

		internal unsafe AuthenticateAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Authenticate*)packet.m_packet)
		)	{ }
	}
}
