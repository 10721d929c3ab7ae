using Spark.Protocol.cppWrapper.Packets.Device;
namespace Spark.Protocol.Interop.Packets.Device
{
	public class FirmwareUpgradeStatusAnswer : Spark.Protocol.Interop.Packets.Device.FirmwareUpgradeStatus
	{
	    public string Message { get { return GetFieldOr("message", string.Empty); } }

	    public int Progress { get { return GetFieldOr("progress", 0); } }

	    public DeviceFirmwareUpgradeStatus Status { get { return GetFieldOr("status", DeviceFirmwareUpgradeStatus.Unknown); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new FirmwareUpgradeStatusAnswer((Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeStatusAnswer*)packet); }

		internal unsafe FirmwareUpgradeStatusAnswer(Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeStatusAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeStatus*)packet)
		{}
		internal unsafe FirmwareUpgradeStatusAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeStatus*)(packet.m_packet))
		{}
	}
}
