/*
 * Wraps the answer to a LogDownloadFile request and exposes the result flag and the log bytes. The
 * public constructor copies the managed bytes into a native buffer and builds the native answer
 * from the request's native packet, size and result. It then stores the answer and frees the
 * buffer. Cleanup relies on two flags: constructed for the raw block, completed for the object.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    using System;
    using System.Runtime.InteropServices;

    public class LogDownloadFileAnswer : LogDownloadFile
    {
        /// <summary>
        /// Passes false to GetFieldOr, so an unreadable result field reads as failure.
        /// </summary>
        public bool Result { get { return GetFieldOr("result", false); } }

        /// <summary>Copies the log file's content into the buffer (when given); returns its size.</summary>
        public uint GetData(byte[] buffer) { return CopyData(buffer); }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogDownloadFileAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFileAnswer*)packet); }

        // Methods
        unsafe internal LogDownloadFileAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFileAnswer* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFile*) packet)
        {
        }

        unsafe public LogDownloadFileAnswer(LogDownloadFile request, byte[] data, uint size, [MarshalAs(UnmanagedType.U1)] bool result) : base((Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFile*) null)
        {
            var constructed = false;
            var completed = false;
            try
            {
                byte* buffer = null;
                // A null array throws here before anything is allocated. An empty array leaves
                // buffer null, and that null pointer is passed on as it is.
                var length = data.Length;
                if (length > 0)
                {
                    buffer = (byte*) global::Module1.new_array((ulong) length);
                    Spark.Protocol.Interop.Convert.ToByteArray(data, buffer);
                }
                var block = (Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFileAnswer*)
                          global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFileAnswer* packet;
                try
                {
                    if (block != null)
                    {
                        // A throw here, including one from reading request.m_packet on a null
                        // request, leaves constructed false.
                        packet = global::Module1.ConstructLogDownloadFileAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFile*) request.m_packet, buffer, 
                            size, result);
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
                // Freed only after the native constructor returns, since the pointer is one of its
                // arguments.
                global::Module1.delete_array((void*) buffer);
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
        /// Shares the native pointer of an existing managed packet instead of creating a new one.
        /// </summary>
        unsafe internal LogDownloadFileAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFile*)packet.m_packet)
        {
        }
    }
}
