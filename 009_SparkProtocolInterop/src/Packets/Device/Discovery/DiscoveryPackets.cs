using System;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device.Discovery
{
    public class DiscoveryProtocols : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DiscoveryProtocols((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe DiscoveryProtocols(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class DiscoveryProtocolsAnswer : DiscoveryProtocols
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DiscoveryProtocolsAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe DiscoveryProtocolsAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class Discovery : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new Discovery((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe Discovery(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class DiscoveryResult : Discovery
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DiscoveryResult((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe DiscoveryResult(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }

        public unsafe DiscoveryResultType ResultType
        {
            get { var value = cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetField(m_packet, "result_type"); return value != null ? (DiscoveryResultType)System.Convert.ToInt32(value) : DiscoveryResultType.None; }
        }

        public unsafe System.Collections.Generic.IEnumerable<DiscoveryEntry> Entries
        {
            get { return cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetField(m_packet, "entries") as System.Collections.Generic.IEnumerable<DiscoveryEntry> ?? new DiscoveryEntry[0]; }
        }
    }

    public class DiscoveryAbort : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DiscoveryAbort((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe DiscoveryAbort(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }
}
