/*
 * Base wrapper for packets that carry a type id plus a source module, a destination module and a
 * destination resource. The public Guid constructor converts all four ids with Convert.ToUid and
 * builds the native packet in a freshly allocated block. If anything throws, the two flags free
 * the block and dispose the object.
 */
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

        /// <summary>
        /// The alarm request classes call this constructor with a wire type id and three empty
        /// Guids, then set their own fields.
        /// </summary>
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
                    uuid type_id;
                    uuid src_id;
                    uuid dst_id;
                    uuid dst_resource_id;
                    if (block != null)
                    {
                        type_id = Spark.Protocol.Interop.Convert.ToUid(type);
                        src_id = Spark.Protocol.Interop.Convert.ToUid(src_module);
                        dst_id = Spark.Protocol.Interop.Convert.ToUid(dst_module);
                        dst_resource_id = Spark.Protocol.Interop.Convert.ToUid(dst_resource);
                        // The arguments go in the order type, source, destination, resource, the
                        // same order as the public parameters.
                        packet = global::Module1.ConstructInterModulePacket(block, type_id, src_id, dst_id, dst_resource_id);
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
                        // Frees the block only when conversion or construction threw. A null block
                        // is treated as done and leaves m_packet null.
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
