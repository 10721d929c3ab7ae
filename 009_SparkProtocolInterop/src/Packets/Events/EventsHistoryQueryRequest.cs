using System;
using System.Collections.Generic;
using Spark.Protocol.Packets.Events;
using Spark.Protocol.cppWrapper.Packets.Events;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Events
{
    public class EventsHistoryRecordType
    {
        // variables
        public Int64 Key;
        public KeyValuePair<Guid, string> Event;
        public DateTime Timestamp;
        public EventsHistoryEvaluationType Evaluation;
        public KeyValuePair<Guid, string> Resource;

        // ctor
        public EventsHistoryRecordType()
        {
            
        }
    }

    // request packet
    public class EventsHistoryQueryRequest : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new EventsHistoryQueryRequest((global::Spark.Protocol.cppWrapper.Packets.Events.EventsHistoryQueryRequest*)packet); }

        // ctor
        unsafe public EventsHistoryQueryRequest(DateTime begin, DateTime end, Guid src_module, Guid dst_module) :
            base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
        {
            bool constructed = false;
            try
            {
                global::Spark.Protocol.cppWrapper.Packets.Events.EventsHistoryQueryRequest* pkt = (global::Spark.Protocol.cppWrapper.Packets.Events.EventsHistoryQueryRequest*)global::Module1.@new(24ul);
                global::Spark.Protocol.cppWrapper.Packets.Events.EventsHistoryQueryRequest* request = null;
                bool created = false;
                try
                {
                    if (pkt != null)
                        request = Module1.ConstructEventsHistoryQueryRequest(pkt, Convert.ToFileTime(begin), Convert.ToFileTime(end),
                            Convert.ToUid(src_module),Convert.ToUid(dst_module));
                    created = true;
                }
                finally
                {
                    if (!created)
                        Module1.delete((void*)pkt, 24ul);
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
        unsafe internal EventsHistoryQueryRequest(global::Spark.Protocol.cppWrapper.Packets.Events.EventsHistoryQueryRequest* packet)
            : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet)
        {

        }

        
    }

    // answer packet
    public class EventsHistoryQueryAnswer : EventsHistoryQueryRequest
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new EventsHistoryQueryAnswer((global::Spark.Protocol.cppWrapper.Packets.Events.EventsHistoryQueryAnswer*)packet); }

        // ctor
        unsafe internal EventsHistoryQueryAnswer(global::Spark.Protocol.cppWrapper.Packets.Events.EventsHistoryQueryAnswer* packet)
            : base((global::Spark.Protocol.cppWrapper.Packets.Events.EventsHistoryQueryRequest*)packet)
        {

        }
        unsafe internal EventsHistoryQueryAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet)
            : base((global::Spark.Protocol.cppWrapper.Packets.Events.EventsHistoryQueryRequest*)packet.m_packet)
        {

        }
    }

}
