/*
 * Wraps the answer to a DownloadFile request and exposes its filename and file bytes. The public
 * constructor first copies the managed bytes into a native buffer. It then builds the native
 * answer from the request's native packet, stores it in m_packet and frees the buffer. The
 * constructed flag guards the raw block, and completed guards the whole object.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    using System;
    using System.Runtime.InteropServices;

    public class DownloadFileAnswer : DownloadFile
    {
        /// <summary>
        /// Passes string.Empty to GetFieldOr as the fallback for the filename field.
        /// </summary>
        public string Filename { get { return GetFieldOr("filename", string.Empty); } }

        /// <summary>Copies the file's content into the buffer (when given); returns its size.</summary>
        public uint GetData(byte[] buffer) { return CopyData(buffer); }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DownloadFileAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFileAnswer*)packet); }

        // Methods
        unsafe internal DownloadFileAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFileAnswer* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFile*) packet)
        {
        }

        unsafe public DownloadFileAnswer(DownloadFile request, byte[] data, uint size, [MarshalAs(UnmanagedType.U1)] bool result) : base((Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFile*) null)
        {
            var constructed = false;
            var completed = false;
            try
            {
                byte* buffer = null;
                // A null data array throws here, before any native allocation. A zero-length array
                // leaves buffer null, and that null pointer goes to the native constructor.
                var length = data.Length;
                if (length > 0)
                {
                    buffer = (byte*) global::Module1.new_array((ulong) length);
                    Spark.Protocol.Interop.Convert.ToByteArray(data, buffer);
                }
                var block = (Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFileAnswer*)
                          global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFileAnswer* packet;
                try
                {
                    if (block != null)
                    {
                        packet = global::Module1.ConstructDownloadFileAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFile*) request.m_packet, buffer, 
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
                    // Constructed is still false only when ConstructDownloadFileAnswer throws, so
                    // the raw block is released here. A null block counts as constructed and
                    // leaves m_packet null.
                    if (!constructed)
                    {
                        global::Module1.delete((void*) block, 0x18uL);
                    }
                }
                this.m_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet;
                // Runs only after the native constructor has returned, because buffer is one of
                // that call's arguments.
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
        /// Hands the base the native pointer of an existing managed packet, so both managed objects
        /// refer to one native packet.
        /// </summary>
        unsafe internal DownloadFileAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFile*)packet.m_packet)
        {
        }
    }
}
