/*
 * Wraps the answer to an alarm assignment request. Result and Details fall back to false and
 * OpResultDetails.None when unreadable. The public constructor builds the native answer from the
 * request's native packet, the result and the details in a freshly allocated block. The
 * constructed and completed flags free the block and dispose the object if that throws.
 */
namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;
    using System.Runtime.InteropServices;

    public class AlarmAssignAnswer : AlarmAssignRequest
    {

        public bool Result { get { return GetFieldOr("result", false); } }


        /// <summary>
        /// None is the value returned when the details field cannot be read.
        /// </summary>
        public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmAssignAnswer((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignAnswer*)packet); }

        unsafe internal AlarmAssignAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignRequest*) packet)
        {
        }

        unsafe public AlarmAssignAnswer(AlarmAssignRequest request,  [MarshalAs(UnmanagedType.U1)] bool result, OpResultDetails details) : base((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignRequest*) null)
        {
            var constructed = false;
            var completed = false;
            try
            {
                var block = (Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignAnswer*) global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignAnswer* packet;
                try
                {
                    if (block != null)
                    {
                        // details is cast to opresult_details_t by its underlying number. A null
                        // request throws here while reading m_packet.
                        packet = global::Module1.ConstructAlarmAssignAnswer(block, (Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignRequest*) request.m_packet, result, 
                            (Spark.Protocol.Packets.Alarms.opresult_details_t) details);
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
                    // Frees the raw block only when the construct call threw; a null block is left
                    // alone and m_packet stays null.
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

        unsafe internal AlarmAssignAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAssignRequest*)packet.m_packet)
        {
        }
    }
}
