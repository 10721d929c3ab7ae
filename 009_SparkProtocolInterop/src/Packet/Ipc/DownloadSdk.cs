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
            var flag1 = false;
            var flag = false;
            try
            {
                var ptr = (Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk*) global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk* ptr2;
                try
                {
                    uuid uuid;
                    uuid uuid2;
                    if (ptr != null)
                    {
                        uuid = Spark.Protocol.Interop.Convert.ToUid(sdk_uid);
                        uuid2 = Spark.Protocol.Interop.Convert.ToUid(target_uid);
                        ptr2 = global::Module1.aksl(ptr, uuid2, uuid);
                        flag1 = true;
                    }
                    else
                    {
                        ptr2 = null;
                        flag1 = true;
                    }
                }
                finally
                {
                    if (!flag1)
                    {
                        global::Module1.delete((void*) ptr, 0x18uL);
                    }
                }
                this.m_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) ptr2;
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }
    }
}
