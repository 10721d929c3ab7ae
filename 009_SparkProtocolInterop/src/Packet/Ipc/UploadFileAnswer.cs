/*
 * Wraps the answer to an UploadFile request, with the stored filename read through GetFieldOr. The
 * public constructor builds the native answer from the request's native packet and a result flag
 * in a freshly allocated block. The constructed and completed flags free the block and dispose the
 * object if anything throws.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    using System.Runtime.InteropServices;

    public class UploadFileAnswer : UploadFile
    {
        /// <summary>The name the node stored the file under.</summary>
        public string Filename { get { return GetFieldOr("filename", string.Empty); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new UploadFileAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.UploadFileAnswer*)packet); }

        // Methods
        unsafe internal UploadFileAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.UploadFileAnswer* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.UploadFile*) packet)
        {
        }

        unsafe public UploadFileAnswer(UploadFile request, [MarshalAs(UnmanagedType.U1)] bool result) : base((Spark.Protocol.cppWrapper.Packet.Ipc.UploadFile*) null)
        {
            var constructed = false;
            var completed = false;
            try
            {
                // Allocated with 0x18, and the inner finally releases it with that same size.
                var block = (Spark.Protocol.cppWrapper.Packet.Ipc.UploadFileAnswer*) global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packet.Ipc.UploadFileAnswer* packet;
                try
                {
                    if (block != null)
                    {
                        // Reading request.m_packet inside the guarded branch means a null request
                        // throws here and the block is still freed.
                        packet = global::Module1.ConstructUploadFileAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.UploadFile*) request.m_packet, result);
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
        /// Shares the native pointer of an already wrapped packet rather than creating a new one.
        /// </summary>
        unsafe internal UploadFileAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.UploadFile*)packet.m_packet)
        {
        }
    }
}
