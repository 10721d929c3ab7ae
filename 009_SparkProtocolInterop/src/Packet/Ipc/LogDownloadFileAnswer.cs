namespace Spark.Protocol.Interop.Packet.Ipc
{
    using System;
    using System.Runtime.InteropServices;

    public class LogDownloadFileAnswer : LogDownloadFile
    {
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
                byte* ptr1 = null;
                var length = data.Length;
                if (length > 0)
                {
                    ptr1 = (byte*) global::Module1.new_array((ulong) length);
                    Spark.Protocol.Interop.Convert.ToByteArray(data, ptr1);
                }
                var ptr = (Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFileAnswer*)
                          global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFileAnswer* ptr2;
                try
                {
                    if (ptr != null)
                    {
                        ptr2 = global::Module1.ConstructLogDownloadFileAnswer(ptr, (Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFile*) request.m_packet, ptr1, 
                            size, result);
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
                        global::Module1.delete((void*) ptr, 0x18uL);
                    }
                }
                this.m_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) ptr2;
                global::Module1.delete_array((void*) ptr1);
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

        unsafe internal LogDownloadFileAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFile*)packet.m_packet)
        {
        }
    }
}
