/*
 * Wraps a query for one user's alarms within a time range, sent from a source module to a
 * destination module. The public constructor converts the three Guids with Convert.ToUid and both
 * DateTimes with Convert.ToFileTime. It then builds the native packet in a freshly allocated
 * block. Failure frees the block and disposes the object.
 */
namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;
    using System;
    using System.Runtime.InteropServices;
    using boost.uuids;

    public class UserAlarmsQueryRequest : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new UserAlarmsQueryRequest((Spark.Protocol.cppWrapper.Packets.Alarms.UserAlarmsQueryRequest*)packet); }

        unsafe public UserAlarmsQueryRequest(Guid user_uid, DateTime begin, DateTime end, Guid src_module, Guid dst_module) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*) null)
        {
            var constructed = false;
            var completed = false;
            try
            {
                var block = (Spark.Protocol.cppWrapper.Packets.Alarms.UserAlarmsQueryRequest*) global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packets.Alarms.UserAlarmsQueryRequest* packet;
                try
                {
                    uuid user_id;
                    uuid src_id;
                    uuid dst_id;
                    // Every conversion happens inside the guarded branch, so a throw from ToUid or
                    // ToFileTime still frees the block.
                    if (block != null)
                    {
                        user_id = Spark.Protocol.Interop.Convert.ToUid(user_uid);
                        src_id = Spark.Protocol.Interop.Convert.ToUid(src_module);
                        dst_id = Spark.Protocol.Interop.Convert.ToUid(dst_module);
                        // The native order is user, begin, end, source, destination, the same as
                        // the public parameters.
                        packet = global::Module1.ConstructUserAlarmsQueryRequest(block, user_id,
                                                                             Spark.Protocol.Interop.Convert.ToFileTime(begin),
                                                                             Spark.Protocol.Interop.Convert.ToFileTime(end),
                                                                             src_id, dst_id);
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
                    // A null block counts as constructed, so it is not deleted and m_packet ends
                    // up null.
                    if (!constructed)
                    {
                        global::Module1.delete((void*) block, 0x18uL);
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

        /// <summary>
        /// Wraps an existing native query pointer through the InterModulePacket constructor.
        /// </summary>
        unsafe internal UserAlarmsQueryRequest(Spark.Protocol.cppWrapper.Packets.Alarms.UserAlarmsQueryRequest* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*) packet)
        {
        }
    }
}
