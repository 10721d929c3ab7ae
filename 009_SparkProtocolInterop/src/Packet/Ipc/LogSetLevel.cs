namespace Spark.Protocol.Interop.Packet.Ipc
{
    using System;
    using System.Runtime.InteropServices;
    using boost.uuids;

    public class LogSetLevel : Packet
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogSetLevel((Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevel*)packet); }

        // Methods
        unsafe internal LogSetLevel(Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevel* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }

        unsafe public LogSetLevel(Guid uid, ushort level) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) null)
        {
            var constructed = false;
            var completed = false;
            try
            {
                var ptr = (Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevel*) global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevel* ptr2;
                try
                {
                    uuid uuid;
                    if (ptr != null)
                    {
                        uuid = Spark.Protocol.Interop.Convert.ToUid(uid);
                        ptr2 = global::Module1.ConstructLogSetLevel(ptr, uuid, level);
                        constructed = true;
                    }
                    else
                    {
                        ptr2 = null;
                        constructed = true;
                    }
                }
                finally
                {
                    if (!constructed)
                    {
                        global::Module1.delete((void*) ptr, 0x18L);
                    }
                }
                this.m_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) ptr2;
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
