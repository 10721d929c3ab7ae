namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class AuthenticateAnswer : Authenticate
	{
		internal unsafe AuthenticateAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.AuthenticateAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Authenticate*)packet)
		)	{ }

		internal unsafe AuthenticateAnswer(Spark.Protocol.Interop.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Authenticate*)packet.m_packet)
		)	{ }
	}
}
