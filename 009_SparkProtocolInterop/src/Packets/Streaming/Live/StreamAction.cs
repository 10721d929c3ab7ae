using System;
using System.Runtime.InteropServices;
using StreamProtocol = Spark.Protocol.cppWrapper.Packets.Streaming.Live;
using Spark.Protocol.cppWrapper.Packets.Streaming.Live;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Streaming.Live
{
    public class StreamAction : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new StreamAction((cppWrapper.Packets.Streaming.Live.StreamAction*)packet); }

        // enum actions
        public enum ActionType
        {
            None = 0,
            Play = 1,
            Pause = 2,
            Resume = 3,
            Stop = 4
        }

        unsafe public StreamAction(Guid stream, ActionType action, Guid src_module, Guid dst_module) : 
            base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
        {
            bool constructed = false;
            try
            {
                global::Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamAction* pkt = (global::Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamAction*)global::Module1.@new(24ul);
                global::Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamAction* request = null;
                bool created = false;
                try
                {
                    if (pkt != null)
                        request = global::Module1.
                            ConstructLiveStreamAction(pkt, Convert.ToUid(stream),(global::Spark.Protocol.Packets.Streaming.Live.StreamAction.ActionType)action, Convert.ToUid(src_module), Convert.ToUid(dst_module));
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
        unsafe internal StreamAction(cppWrapper.Packets.Streaming.Live.StreamAction* packet)
            : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet)
        {

        }
    }

    // answer
    public class StreamActionAnswer : StreamAction
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new StreamActionAnswer((cppWrapper.Packets.Streaming.Live.StreamActionAnswer*)packet); }

        unsafe public StreamActionAnswer(StreamAction request, [MarshalAs(UnmanagedType.U1)] bool result) :
            base(null)
        {
            bool constructed = false;
            try
            {
                global::Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamActionAnswer* pkt = (global::Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamActionAnswer*)global::Module1.@new(24ul);
                global::Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamActionAnswer* answer = null;
                bool created = false;
                try
                {
                    if (pkt != null)
                        answer = global::Module1.ConstructLiveStreamActionAnswer(pkt, (global::Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamAction*)request.m_packet, result);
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
        unsafe internal StreamActionAnswer(cppWrapper.Packets.Streaming.Live.StreamActionAnswer* packet)
            : base((cppWrapper.Packets.Streaming.Live.StreamAction*)packet)
        {

        }
        unsafe internal StreamActionAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet)
            : base((global::Spark.Protocol.cppWrapper.Packets.Streaming.Live.StreamAction*)packet.m_packet)
        {

        }
    }
}
