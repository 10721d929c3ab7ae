using Spark.Protocol.Packets.Device;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device
{
	public class SetDateAndTime : InterModulePacket
    {
        internal unsafe SetDateAndTime(Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTime* packet) : base(((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)(packet))) { }
	}
}
