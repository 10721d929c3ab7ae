using System;
using System.Runtime.InteropServices;
using Spark.Protocol.Packets.Device;
using Spark.Protocol.cppWrapper.Packets.Device;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device
{
    // packet
    public class SetNetworkProtocols : InterModulePacket
    {
        public SetNetworkProtocols(Guid device, System.Collections.Generic.Dictionary<DeviceNetworkProtocolName, DeviceNetworkProtocolInfo> protocols, Guid src_module, Guid dst_module)
            : base(WireIdOf(typeof(SetNetworkProtocols)), src_module, dst_module, Guid.Empty)
        {
            SetField("device", device);
            SetField("protocols", protocols);
        }

        public bool Result { get { return GetFieldOr("result", false); } }

        public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetNetworkProtocols((global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocols*)packet); }

        // ctor
        unsafe internal SetNetworkProtocols(global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocols* packet)
            : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet)
        {

        }
    }

    // inter protocol answer
    public class SetNetworkProtocolsAnswer : SetNetworkProtocols
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetNetworkProtocolsAnswer((global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocolsAnswer*)packet); }

        unsafe public SetNetworkProtocolsAnswer(SetNetworkProtocols request, [MarshalAs(UnmanagedType.U1)] bool result,
            OpResultDetails details)
            : base(null)
        {
            bool constructed = false;
            try
            {
                global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocolsAnswer* pkt = (global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocolsAnswer*)global::Module1.@new(24ul);
                global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocolsAnswer* answer = null;
                bool created = false;
                try
                {
                    if (pkt != null)
                        answer = Module1.ConstructSetNetworkProtocolsAnswer(pkt, (global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocols*)request.m_packet,
                            result, (global::Spark.Protocol.Packets.Device.opresult_details_t)details);
                    created = true;
                }
                finally
                {
                    if (!created)
                        Module1.delete((void*)pkt, 24ul);
                }

                m_packet = (global::Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)answer;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    base.Dispose(true);
            }
        }

        unsafe internal SetNetworkProtocolsAnswer(global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocolsAnswer* packet)
            : base((global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocols*)packet)
        {

        }
        unsafe internal SetNetworkProtocolsAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet)
            : base((global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkProtocols*)packet.m_packet)
        {

        }
    }
}
