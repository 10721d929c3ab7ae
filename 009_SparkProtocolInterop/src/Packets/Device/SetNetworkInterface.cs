using System;
using System.Runtime.InteropServices;
using Spark.Protocol.Packets.Device;
using Spark.Protocol.cppWrapper.Packets.Device;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device
{
    // packet
    public class SetNetworkInterface : InterModulePacket
    {
        public SetNetworkInterface(Guid device, string interface_id, DeviceNetworkInterface network_interface, Guid src_module, Guid dst_module)
            : base(WireIdOf(typeof(SetNetworkInterface)), src_module, dst_module, Guid.Empty)
        {
            SetField("device", device);
            SetField("interface", interface_id);
            SetField("settings", network_interface);
        }

        public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetNetworkInterface((global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterface*)packet); }

        // ctor
        unsafe internal SetNetworkInterface(global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterface* packet) : 
            base((cppWrapper.Packet.Ipc.InterModulePacket*)packet)
        {
            
        }
    }

    // inter protocol answer
    unsafe public class SetNetworkInterfaceAnswer : SetNetworkInterface
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetNetworkInterfaceAnswer((global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterfaceAnswer*)packet); }

        unsafe public SetNetworkInterfaceAnswer(SetNetworkInterface request, [MarshalAs(UnmanagedType.U1)] bool result,
            OpResultDetails details)
            : base(null)
        {
            bool constructed = false;
            try
            {
                global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterfaceAnswer* pkt = (global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterfaceAnswer*)global::Module1.@new(24ul);
                global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterfaceAnswer* answer = null;
                bool created = false;
                try
                {
                    if (pkt != null)
                        answer = Module1.ConstructSetNetworkInterfaceAnswer(pkt, (global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterface*)request.m_packet,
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
        
        internal SetNetworkInterfaceAnswer(global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterfaceAnswer* packet)
            : base((global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterface*)packet)
        {

        }
        internal SetNetworkInterfaceAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet)
            : base((global::Spark.Protocol.cppWrapper.Packets.Device.SetNetworkInterface*)packet.m_packet)
        {

        }
    }
}
