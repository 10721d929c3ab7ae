using Spark.Protocol.Interop.Common;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetConfigureAnswer : NetConfigure
	{
	    public bool Result { get { return GetFieldOr("result", false); } }

	    /// <summary>The node's configuration after the request.</summary>
	    public NetworkConfiguration Configuration { get { return GetFieldOr<NetworkConfiguration>("configuration", null); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetConfigureAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.NetConfigureAnswer*)packet); }

		internal unsafe NetConfigureAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.NetConfigureAnswer* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetConfigure*)packet)
		)	{ }
	
		internal unsafe NetConfigureAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.NetConfigure*)packet.m_packet)
		)	{ }
	}
}
