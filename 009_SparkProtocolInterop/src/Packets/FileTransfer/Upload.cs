using System.Runtime.InteropServices;
using Spark.Protocol.Packets.FileTransfer;
using Spark.Protocol.cppWrapper.Packets.FileTransfer;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.FileTransfer
{
    public class Upload  : InterModulePacket
    {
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
                        answer = Module1.ajwl(pkt,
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
