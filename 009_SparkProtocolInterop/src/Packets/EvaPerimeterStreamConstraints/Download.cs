using System;
using System.Runtime.InteropServices;
using StreamConstraints = Spark.Protocol.Interop.Packets.EvaPerimeterStreamConstraints; 
using Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.EvaPerimeterStreamConstraints
{
    // request
    public class Download : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new Download((global::Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.Download*)packet); }

        unsafe public Download(Guid src_module, Guid dst_module) : 
            base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
        {
            bool constructed = false;
            try
            {
                global::Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.Download* pkt = (global::Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.Download*)global::Module1.@new(24ul);
                global::Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.Download* request = null;
                bool created = false;
                try
                {
                    if (pkt != null)
                        request = global::Module1.
                            ConstructEvaPerimeterStreamConstraintsDownload(pkt, Convert.ToUid(src_module), Convert.ToUid(dst_module));
                    created = true;
                }
                finally
                {
                    if (!created)
                        global::Module1.delete((void*)pkt, 24ul);
                }

                m_packet = (cppWrapper.Packet.Ipc.Packet*)request;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    base.Dispose(true);
            }
        }
        // ctor
        unsafe internal Download(global::Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.Download* packet)
            : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet)
        {

        }


    }

    // answer
    public class DownloadAnswer : Download
    {
        public bool Result { get { return GetFieldOr("result", false); } }
        public ulong supported_encoding { get { return GetFieldOr("supported_encoding", 0ul); } }
        public Tuple<ulong, ulong> optimalResolution_min { get { return Tuple.Create(GetFieldOr("optimalResolution_min_w", 0ul), GetFieldOr("optimalResolution_min_h", 0ul)); } }
        public Tuple<ulong, ulong> optimalResolution_max { get { return Tuple.Create(GetFieldOr("optimalResolution_max_w", 0ul), GetFieldOr("optimalResolution_max_h", 0ul)); } }
        public Tuple<ulong, ulong> lowResolution_min { get { return Tuple.Create(GetFieldOr("lowResolution_min_w", 0ul), GetFieldOr("lowResolution_min_h", 0ul)); } }
        public ulong raccomanded_fps { get { return GetFieldOr("raccomanded_fps", 0ul); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DownloadAnswer((global::Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.DownloadAnswer*)packet); }

        unsafe public DownloadAnswer(Download request, UInt64 optimalResolution_max_w,
                UInt64 optimalResolution_max_h, UInt64 optimalResolution_min_w,
                UInt64 optimalResolution_min_h, UInt64 lowResolution_min_w,
                UInt64 lowResolution_min_h, UInt64 raccomanded_fps,
                UInt64 supported_encoding, [MarshalAs(UnmanagedType.U1)] bool result) : 
            base(null)
        {
            bool constructed = false;
            try
            {
                global::Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.DownloadAnswer* pkt = (global::Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.DownloadAnswer*)global::Module1.@new(24ul);
                global::Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.DownloadAnswer* answer = null;
                bool created = false;
                try
                {
                    if (pkt != null)
                        answer = global::Module1.ConstructEvaPerimeterStreamConstraintsDownloadAnswer(pkt, (Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.Download*)request.m_packet,
                            optimalResolution_max_w, optimalResolution_max_h, optimalResolution_min_w, optimalResolution_min_h,
                            lowResolution_min_w, lowResolution_min_h, raccomanded_fps, supported_encoding, result);
                    created = true;
                }
                finally
                {
                    if (!created)
                        global::Module1.delete((void*)pkt, 24ul);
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
        
        unsafe internal DownloadAnswer(global::Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.DownloadAnswer* packet)
            : base((global::Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.Download*)packet)
        {

        }
        unsafe internal DownloadAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet)
            : base((global::Spark.Protocol.cppWrapper.Packets.EvaPerimeterStreamConstraints.Download*)packet.m_packet)
        {

        }
    }
}
