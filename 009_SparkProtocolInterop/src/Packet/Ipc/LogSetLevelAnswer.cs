/*
 * Wraps the answer to a LogSetLevel request and exposes a Result flag read straight from the
 * native packet. The public constructor builds the native answer from the request's native packet
 * and the result in a freshly allocated block. If either step throws, the block is freed and the
 * object disposed. The internal constructors reuse a native pointer that already exists.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    using System.Runtime.InteropServices;

    public class LogSetLevelAnswer : LogSetLevel
    {
        public unsafe bool Result
        {
            // A missing field reads as false; otherwise System.Convert.ToBoolean decides, so a
            // boxed 0 gives false and a boxed 1 gives true.
            get { var value = cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetField(m_packet, "result"); return value != null && System.Convert.ToBoolean(value); }
        }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogSetLevelAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevelAnswer*)packet); }

        // Methods
        unsafe internal LogSetLevelAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevelAnswer* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevel*) packet)
        {
        }

        unsafe public LogSetLevelAnswer(LogSetLevel request, [MarshalAs(UnmanagedType.U1)] bool result) : base((Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevel*) null)
        {
            var constructed = false;
            var completed = false;
            try
            {
                var block = (Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevelAnswer*) global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevelAnswer* packet;
                try
                {
                    if (block != null)
                    {
                        // request.m_packet is read inside the guarded branch, so a null request
                        // throws here and the block is deleted.
                        packet = global::Module1.ConstructLogSetLevelAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevel*) request.m_packet, result);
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

        /// <summary>
        /// Shares the native pointer of an already wrapped packet with the new object.
        /// </summary>
        unsafe internal LogSetLevelAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.LogSetLevel*)packet.m_packet)
        {
        }
    }
}
