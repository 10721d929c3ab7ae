using Spark.Protocol.Packets.Device;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device
{
	public class SetNtpSettings : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetNtpSettings((Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettings*)packet); }

        internal unsafe SetNtpSettings(Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettings* packet): base(((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)(packet))) { }
	}
}
