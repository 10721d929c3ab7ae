using System;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Auxes
{
    public class SetAuxStatus : InterModulePacket
    {
        public SetAuxStatus(Guid aux, bool active)
            : base(WireIdOf(typeof(SetAuxStatus)), Guid.Empty, Guid.Empty, Guid.Empty)
        {
            SetField("aux", aux);
            SetField("active", active);
        }

        public bool Result { get { return GetFieldOr("result", false); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetAuxStatus((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe SetAuxStatus(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class SetAuxStatusAnswer : SetAuxStatus
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetAuxStatusAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe SetAuxStatusAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }
}
