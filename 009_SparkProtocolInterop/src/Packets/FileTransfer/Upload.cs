using System;
using System.Runtime.InteropServices;
using Spark.Protocol.Packets.FileTransfer;
using Spark.Protocol.cppWrapper.Packets.FileTransfer;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.FileTransfer
{
    public class Upload  : InterModulePacket
    {
        public Upload(string filename, byte[] data, uint size, Guid src_module, Guid dst_module)
            : base(WireIdOf(typeof(Upload)), src_module, dst_module, Guid.Empty)
        {
            SetField("filename", filename);
            SetField("data", data);
            SetField("size", size);
        }

        /// <summary>Copies the packet's data into the buffer (when given); returns the data's size.</summary>
        public uint GetData(byte[] buffer) { return CopyData(buffer); }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new Upload((Spark.Protocol.cppWrapper.Packets.FileTransfer.Upload*)packet); }

        // ctor
        unsafe internal Upload(Spark.Protocol.cppWrapper.Packets.FileTransfer.Upload* packet) :
            base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet)
        {

        }
    }

    // answer
    public class UploadAnswer : Upload
    {
        public bool Result { get { return GetFieldOr("result", false); } }

        public UploadDetails Details { get { return GetFieldOr("details", default(UploadDetails)); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new UploadAnswer((Spark.Protocol.cppWrapper.Packets.FileTransfer.UploadAnswer*)packet); }

        unsafe public UploadAnswer(Upload request, [MarshalAs(UnmanagedType.U1)] bool result, UploadDetails details)
            : base(null)
        {
            bool constructed = false;
            try
            {
                global::Spark.Protocol.cppWrapper.Packets.FileTransfer.UploadAnswer* pkt = (global::Spark.Protocol.cppWrapper.Packets.FileTransfer.UploadAnswer*)global::Module1.@new(24ul);
                global::Spark.Protocol.cppWrapper.Packets.FileTransfer.UploadAnswer* answer = null;
                bool created = false;
                try
                {
                    if (pkt != null)
                        answer = Module1.ConstructFileTransferUploadAnswer(pkt,
                            (Spark.Protocol.cppWrapper.Packets.FileTransfer.Upload*)request.m_packet, result,
                            (Spark.Protocol.Packets.FileTransfer.upload_details_t)details);
                    created = true;
                }
                finally
                {
                    if (!created)
                        Module1.delete((void*)pkt, 24ul);
                }

                m_packet = (cppWrapper.Packet.Ipc.Packet*)answer;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    base.Dispose(true);
            }
        }

        unsafe internal UploadAnswer(Spark.Protocol.cppWrapper.Packets.FileTransfer.UploadAnswer* packet)
            : base((Spark.Protocol.cppWrapper.Packets.FileTransfer.Upload*)packet)
        {

        }
        unsafe internal UploadAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet)
            : base((Spark.Protocol.cppWrapper.Packets.FileTransfer.Upload*)packet.m_packet)
        {

        }
    }
}
