using System;
using Spark.Protocol.Packets.Device;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device
{
	public class SetDnsSettings : InterModulePacket
    {
	    public SetDnsSettings(Guid device, bool use_dhcp, System.Collections.Generic.List<string> servers)
	        : base(WireIdOf(typeof(SetDnsSettings)), Guid.Empty, Guid.Empty, Guid.Empty)
	    {
	        SetField("device", device);
	        SetField("use_dhcp", use_dhcp);
	        SetField("manual_servers", servers);
	    }

	    public DeviceDnsResult Result { get { return GetFieldOr("result", DeviceDnsResult.Error); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetDnsSettings((Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettings*)packet); }

        internal unsafe SetDnsSettings(Spark.Protocol.cppWrapper.Packets.Device.SetDnsSettings* packet) : base(((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)(packet))) { }
	}
}
