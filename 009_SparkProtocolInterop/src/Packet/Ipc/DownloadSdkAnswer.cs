/*
 * Wraps the answer to a DownloadSdk request. The public constructor copies the SDK bytes into a
 * native buffer, then builds the native answer from the request's native packet plus size and
 * result, then frees the buffer. Create and the internal constructors wrap a native pointer that
 * already exists.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    using System;
    using System.Runtime.InteropServices;

    public class DownloadSdkAnswer : DownloadSdk
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DownloadSdkAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdkAnswer*)packet); }

        unsafe public DownloadSdkAnswer(DownloadSdk request, byte[] data, uint size, [MarshalAs(UnmanagedType.U1)] bool result) : base((Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk*) null)
        {
            var constructed = false;
            var completed = false;
            try
            {
                byte* buffer = null;
                // Only data.Length sizes the buffer, and size is forwarded unchanged. For a
                // 10-byte array with size 4, the buffer gets 10 bytes and the native constructor
                // receives 4.
                var length = data.Length;
                if (length > 0)
                {
                    buffer = (byte*) global::Module1.new_array((ulong) length);
                    Spark.Protocol.Interop.Convert.ToByteArray(data, buffer);
                }
                var block = (Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdkAnswer*) global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdkAnswer* packet;
                try
                {
                    if (block != null)
                    {
                        // request.m_packet is read inside the guarded branch. A null request
                        // therefore throws here, the raw block is deleted and the object is
                        // disposed.
                        packet = global::Module1.ConstructDownloadSdkAnswer(block, (Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk*) request.m_packet, buffer, 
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
                // Runs only after construction returns, because the buffer pointer is an argument
                // to that call.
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

        unsafe internal DownloadSdkAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdkAnswer* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk*) packet)
        {
        }

        unsafe internal DownloadSdkAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.DownloadSdk*)packet.m_packet)
        {
        }
    }
}
