using System;
using Spark.Protocol.cppWrapper.Packets.Device;

namespace Spark.Protocol.Interop.Packets.Device
{
	public class FirmwareUpgradeAnswer : Spark.Protocol.Interop.Packets.Device.FirmwareUpgrade
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new FirmwareUpgradeAnswer((Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeAnswer*)packet); }

		internal unsafe FirmwareUpgradeAnswer(Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgradeAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgrade*)packet)
		{}
		internal unsafe FirmwareUpgradeAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgrade*)packet.m_packet)
		{}
		public class DeviceAnswer
		{
			public Spark.Protocol.Interop.Packets.Device.DeviceFirmwareUpgradeResult Result;
			public System.String Details;
		}
	}
}
