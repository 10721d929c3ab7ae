using Spark.Protocol.Packets.Device;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device
{
	public class SetDnsSettings : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetDnsSettings((Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettings*)packet); }

        internal unsafe SetDnsSettings(Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettings* packet) : base(((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)(packet))) { }
	}
}
