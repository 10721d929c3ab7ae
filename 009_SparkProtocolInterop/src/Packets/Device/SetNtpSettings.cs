using System;
using Spark.Protocol.Packets.Device;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device
{
	public class SetNtpSettings : InterModulePacket
    {
	    public SetNtpSettings(Guid device, bool use_dhcp, System.Collections.Generic.List<string> servers)
	        : base(WireIdOf(typeof(SetNtpSettings)), Guid.Empty, Guid.Empty, Guid.Empty)
	    {
	        SetField("device", device);
	        SetField("use_dhcp", use_dhcp);
	        SetField("manual_servers", servers);
	    }

	    public DeviceNtpResult Result { get { return GetFieldOr("result", DeviceNtpResult.Error); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetNtpSettings((Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettings*)packet); }

        internal unsafe SetNtpSettings(Spark.Protocol.cppWrapper.Packets.Device.SetNtpSettings* packet): base(((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)(packet))) { }
	}
}
