using Spark.Protocol.Packets.Device;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device
{
	public class SetDateAndTime : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetDateAndTime((Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTime*)packet); }

        internal unsafe SetDateAndTime(Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTime* packet) : base(((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)(packet))) { }
	}
}
