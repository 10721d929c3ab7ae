namespace Spark.Protocol.Interop.Packets.Device
{
	public class GetDateAndTimeAnswer : GetDateAndTime
	{
	    public string TimeZone { get { return GetFieldOr("timezone", string.Empty); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new GetDateAndTimeAnswer((Spark.Protocol.cppWrapper.Packets.Device.GetDateAndTimeAnswer*)packet); }

	    internal unsafe GetDateAndTimeAnswer(Spark.Protocol.cppWrapper.Packets.Device.GetDateAndTimeAnswer* packet) : base(((Spark.Protocol.cppWrapper.Packets.Device.GetDateAndTime*)(packet))) { }

        internal unsafe GetDateAndTimeAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet)
            : base(((Spark.Protocol.cppWrapper.Packets.Device.GetDateAndTime*)(packet.m_packet)))
        {
        }
	}

}
