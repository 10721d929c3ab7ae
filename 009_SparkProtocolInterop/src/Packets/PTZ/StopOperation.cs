using System;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.PTZ
{
    public class StopOperation : InterModulePacket
    {
        public StopOperation(Guid ptzcontroller)
            : base(WireIdOf(typeof(StopOperation)), Guid.Empty, Guid.Empty, Guid.Empty)
        {
            SetField("ptzcontroller", ptzcontroller);
        }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new StopOperation((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe StopOperation(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }
}
