/*
 * Wraps a request that names a target and an SDK by their ids. The public constructor allocates a
 * native block, converts both Guids with Convert.ToUid and builds the native packet in that block.
 * A throw from any of these steps leaves constructed false, so the block is deleted. It also
 * leaves completed false, so the object is disposed.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    using System;
    using System.Runtime.InteropServices;
    using boost.uuids;

    public class DownloadSdk : Packet
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DownloadSdk((Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk*)packet); }

        // Methods
        unsafe internal DownloadSdk(Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }

        unsafe public DownloadSdk(Guid target_uid, Guid sdk_uid) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) null)
        {
            var constructed = false;
            var completed = false;
            try
            {
                var block = (Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk*) global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk* packet;
                try
                {
                    uuid sdk_id;
                    uuid target_id;
                    // The ids are converted only once a block exists, so a failing ToUid is still
                    // covered by the inner finally.
                    if (block != null)
                    {
                        sdk_id = Spark.Protocol.Interop.Convert.ToUid(sdk_uid);
                        target_id = Spark.Protocol.Interop.Convert.ToUid(target_uid);
                        // The native constructor takes the target id first and the SDK id second,
                        // matching the public parameters rather than the order of conversion
                        // above.
                        packet = global::Module1.ConstructDownloadSdk(block, target_id, sdk_id);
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
