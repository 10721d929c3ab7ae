/*
 * Wraps a request for the log level of the item named by a Guid. The public constructor allocates
 * a native block, converts the Guid with Convert.ToUid and builds the native packet in that block.
 * A throw frees the block through the inner finally and disposes the object through the outer one.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    using System;
    using System.Runtime.InteropServices;
    using boost.uuids;

    public class LogGetLevel : Packet
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogGetLevel((Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevel*)packet); }

        // Methods
        unsafe internal LogGetLevel(Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevel* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }

        unsafe public LogGetLevel(Guid uid) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) null)
        {
            var constructed = false;
            var completed = false;
            try
            {
                var block = (Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevel*) global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevel* packet;
                try
                {
                    uuid uuid;
                    if (block != null)
                    {
                        // The conversion sits inside the guarded branch, so a failing ToUid still
                        // releases the block.
                        uuid = Spark.Protocol.Interop.Convert.ToUid(uid);
                        packet = global::Module1.ConstructLogGetLevel(block, uuid);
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
    }
}
