using System;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Streaming
{
    public class StreamCreate : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new StreamCreate((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe StreamCreate(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class StreamCreateAnswer : StreamCreate
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new StreamCreateAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe StreamCreateAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class StreamDestroy : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new StreamDestroy((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe StreamDestroy(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class StreamDestroyAnswer : StreamDestroy
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new StreamDestroyAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe StreamDestroyAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class StreamStatus : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new StreamStatus((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe StreamStatus(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class StreamData : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new StreamData((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe StreamData(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }
}
