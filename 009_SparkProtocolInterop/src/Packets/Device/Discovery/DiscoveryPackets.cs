using System;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device.Discovery
{
    public class DiscoveryProtocols : InterModulePacket
    {
        public DiscoveryProtocols(Guid src_module, Guid dst_module)
            : base(WireIdOf(typeof(DiscoveryProtocols)), src_module, dst_module, Guid.Empty) { }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DiscoveryProtocols((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe DiscoveryProtocols(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class DiscoveryProtocolsAnswer : DiscoveryProtocols
    {

        /// <summary>The discovery protocols the module supports, as DiscoveryProtocol flags.</summary>

        public uint Protocols { get { return GetFieldOr("protocols", 0u); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DiscoveryProtocolsAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe DiscoveryProtocolsAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class Discovery : InterModulePacket
    {

        public Discovery(uint protocols, DiscoveryIterationType iteration, uint max_items, uint timeout_secs, Guid src_module, Guid dst_module)

            : base(WireIdOf(typeof(Discovery)), src_module, dst_module, Guid.Empty)

        {

            SetField("protocols", protocols);

            SetField("iteration", iteration);

            SetField("max_items", max_items);

            SetField("timeout", timeout_secs);

        }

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

        public DiscoveryAbort(Guid src_module, Guid dst_module)

            : base(WireIdOf(typeof(DiscoveryAbort)), src_module, dst_module, Guid.Empty) { }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DiscoveryAbort((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe DiscoveryAbort(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }
}
