using System;
using System.Runtime.InteropServices;
using Spark.Protocol.Packets.FileTransfer;
using Spark.Protocol.cppWrapper.Packets.FileTransfer;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.FileTransfer
{
    // packet
    public class Download : InterModulePacket
    {
        public Download(string filename, Guid src_module, Guid dst_module)
            : base(WireIdOf(typeof(Download)), src_module, dst_module, Guid.Empty)
        {
            SetField("filename", filename);
        }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new Download((global::Spark.Protocol.cppWrapper.Packets.FileTransfer.Download*)packet); }

        // ctor
        unsafe internal Download(global::Spark.Protocol.cppWrapper.Packets.FileTransfer.Download* packet)
            : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet)
        {

        }
    }

    // inter module answer
    unsafe public class DownloadAnswer : Download
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DownloadAnswer((cppWrapper.Packets.FileTransfer.DownloadAnswer*)packet); }

        unsafe public DownloadAnswer(Download request, byte[] data, UInt32 size,[MarshalAs(UnmanagedType.U1)] bool result,
            DownloadDetails details)
            : base(null)
        {
            bool constructed = false;
            try
            {
                byte* pdata = (byte*)null;
                global::Spark.Protocol.cppWrapper.Packets.FileTransfer.DownloadAnswer* pkt;
                global::Spark.Protocol.cppWrapper.Packets.FileTransfer.DownloadAnswer* answer = null;
                int length = data.Length;
                if (length > 0)
                {
                    pdata = (byte*)global::Module1.new_array((ulong)length);
                    Convert.ToByteArray(data, pdata);
                }

                pkt = (global::Spark.Protocol.cppWrapper.Packets.FileTransfer.DownloadAnswer*)global::Module1.@new(24ul);
                bool created = false;
                try
                {
                    if (pkt != null)
                        answer = Module1.ConstructFileTransferDownloadAnswer(pkt, (Spark.Protocol.cppWrapper.Packets.FileTransfer.Download*)request.m_packet, pdata, size,
                            result, (Spark.Protocol.Packets.FileTransfer.download_details_t)details);
                    created = true;
                }
                finally
                {
                    if (!created)
                        Module1.delete((void*)pkt, 24ul);
                }

                m_packet = (cppWrapper.Packet.Ipc.Packet*)answer;
                global::Module1.delete_array((void*)pdata);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    base.Dispose(true);
            }
        }

        unsafe public DownloadAnswer(Download request, byte[] data, UInt32 size, [MarshalAs(UnmanagedType.U1)] bool result)
            : base(null)
        {
            bool constructed = false;
            try
            {
                byte* pdata = (byte*)null;
                global::Spark.Protocol.cppWrapper.Packets.FileTransfer.DownloadAnswer* pkt;
                global::Spark.Protocol.cppWrapper.Packets.FileTransfer.DownloadAnswer* answer = null;
                int length = data.Length;
                if (length > 0)
                {
                    pdata = (byte*)global::Module1.new_array((ulong)length);
                    Convert.ToByteArray(data, pdata);
                }

                pkt = (cppWrapper.Packets.FileTransfer.DownloadAnswer*)Module1.@new(24ul);
                bool created = false;
                try
                {
                    if (pkt != null)
                        answer = Module1.ConstructFileTransferDownloadAnswer(pkt, (Spark.Protocol.cppWrapper.Packets.FileTransfer.Download*)request.m_packet, pdata, size,
                            result, download_details_t.download_details_unknown);
                    created = true;
                }
                finally
                {
                    if (!created)
                        Module1.delete((void*)pkt, 24ul);
                }

                m_packet = (cppWrapper.Packet.Ipc.Packet*)answer;
                global::Module1.delete_array((void*)pdata);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    base.Dispose(true);
            }
        }



        internal unsafe DownloadAnswer(cppWrapper.Packets.FileTransfer.DownloadAnswer* packet)
            : base((Spark.Protocol.cppWrapper.Packets.FileTransfer.Download*)packet)
        {

        }
        unsafe internal DownloadAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet)
            : base((Spark.Protocol.cppWrapper.Packets.FileTransfer.Download*)packet.m_packet)
        {

        }
    }
}
