using System;
using Spark.Protocol.Packets.Device;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device
{
	public class SetDateAndTime : InterModulePacket
    {
	    public SetDateAndTime(Guid device, DateTime datetime, string timezone, DeviceDateTimeSyncType sync)
	        : base(WireIdOf(typeof(SetDateAndTime)), Guid.Empty, Guid.Empty, Guid.Empty)
	    {
	        SetField("device", device);
	        SetField("datetime", datetime);
	        SetField("timezone", timezone);
	        SetField("sync", sync);
	    }

	    public DeviceDateTimeResult Result { get { return GetFieldOr("result", DeviceDateTimeResult.Unresponsive); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetDateAndTime((Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTime*)packet); }

        internal unsafe SetDateAndTime(Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTime* packet) : base(((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)(packet))) { }
	}
}
