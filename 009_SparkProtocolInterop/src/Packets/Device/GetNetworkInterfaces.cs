using System;
using Spark.Protocol.Packets.Device;
using Spark.Protocol.cppWrapper.Packets.Device;
using Spark.Protocol.Interop.Packet.Ipc;


namespace Spark.Protocol.Interop.Packets.Device
{
    // request
    public class GetNetworkInterfaces : InterModulePacket
    {
        /// <summary>The device's network interfaces by their id.</summary>
        public System.Collections.Generic.Dictionary<string, DeviceNetworkInterface> Result { get { return GetFieldOr<System.Collections.Generic.Dictionary<string, DeviceNetworkInterface>>("result", null) ?? new System.Collections.Generic.Dictionary<string, DeviceNetworkInterface>(); } }

        public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new GetNetworkInterfaces((global::Spark.Protocol.cppWrapper.Packets.Device.GetNetworkInterfaces*)packet); }

        unsafe public GetNetworkInterfaces(Guid device_uid, Guid src_module, Guid dst_module)
            : base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
        {
            bool constructed = false;
            try
            {
                global::Spark.Protocol.cppWrapper.Packets.Device.GetNetworkInterfaces* pkt = (global::Spark.Protocol.cppWrapper.Packets.Device.GetNetworkInterfaces*)global::Module1.@new(24ul);
                global::Spark.Protocol.cppWrapper.Packets.Device.GetNetworkInterfaces* request = null;
                bool created = false;
                try
                {
                    if (pkt != null)
                        request = Module1.ConstructGetNetworkInterfaces(pkt, Convert.ToUid(device_uid),
                            Convert.ToUid(src_module), Convert.ToUid(dst_module));
                    created = true;
                }
                finally
                {
                    if (!created)
                        Module1.delete((void*)pkt, 24ul);
                }

                m_packet = (cppWrapper.Packet.Ipc.Packet*)request;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    base.Dispose(true);
            }
        }

        // ctor
        unsafe internal GetNetworkInterfaces(global::Spark.Protocol.cppWrapper.Packets.Device.GetNetworkInterfaces* packet)
            : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet)
        {

        }
    }

    // answer
    public class GetNetworkInterfacesAnswer : GetNetworkInterfaces
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new GetNetworkInterfacesAnswer((global::Spark.Protocol.cppWrapper.Packets.Device.GetNetworkInterfacesAnswer*)packet); }

        unsafe internal GetNetworkInterfacesAnswer(global::Spark.Protocol.cppWrapper.Packets.Device.GetNetworkInterfacesAnswer* packet)
            : base((global::Spark.Protocol.cppWrapper.Packets.Device.GetNetworkInterfaces*)packet)
        {

        }
        unsafe internal GetNetworkInterfacesAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet)
            : base((global::Spark.Protocol.cppWrapper.Packets.Device.GetNetworkInterfaces*)packet.m_packet)
        {

        }

        
    }
}
