namespace Spark.Protocol.Interop.Packet.Ipc
{
    using System;
    using System.Runtime.InteropServices;
    using boost.uuids;

    public class InterModulePacket : Packet
    {
        // Methods
        unsafe public InterModulePacket(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }

        unsafe public InterModulePacket(Guid type, Guid src_module, Guid dst_module, Guid dst_resource) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) null)
        {
            var constructed = false;
            var completed = false;
            try
            {
                var block = (Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*) global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet;
                try
                {
                    uuid uuid;
                    uuid uuid2;
                    uuid uuid3;
                    uuid uuid4;
                    if (block != null)
                    {
                        uuid = Spark.Protocol.Interop.Convert.ToUid(type);
                        uuid2 = Spark.Protocol.Interop.Convert.ToUid(src_module);
                        uuid3 = Spark.Protocol.Interop.Convert.ToUid(dst_module);
                        uuid4 = Spark.Protocol.Interop.Convert.ToUid(dst_resource);
                        packet = global::Module1.ConstructInterModulePacket(block, uuid, uuid2, uuid3, uuid4);
                        constructed = true;
                    }
                    else
                    {
                        packet = null;
                        constructed = true;
                    }
                }
                finally
                {
                    if (!constructed)
                    {
                        global::Module1.delete((void*) block, 0x18L);
                    }
                }
                this.m_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet;
                completed = true;
            }
            finally
            {
                if (!completed)
                {
                    base.Dispose(true);
                }
            }
        }
    }
}
