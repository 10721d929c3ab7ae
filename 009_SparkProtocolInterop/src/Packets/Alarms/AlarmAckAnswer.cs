/*
 * Wraps the answer to an alarm acknowledgement request. Result and Details are read through
 * GetFieldOr with false and OpResultDetails.None as fallbacks. The public constructor builds the
 * native answer from the request's native packet, the result and the details in a freshly
 * allocated block, with the usual two-flag cleanup on failure.
 */
namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;
    using System.Runtime.InteropServices;

    public class AlarmAckAnswer : AlarmAckRequest
    {

        public bool Result { get { return GetFieldOr("result", false); } }


        /// <summary>
        /// None is returned when the details field cannot be read.
        /// </summary>
        public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmAckAnswer((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckAnswer*)packet); }

        unsafe internal AlarmAckAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckRequest*) packet)
        {
        }

        unsafe public AlarmAckAnswer(AlarmAckRequest request, [MarshalAs(UnmanagedType.U1)] bool result, OpResultDetails details) : base((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckRequest*) null)
        {
            var constructed = false;
            var completed = false;
            try
            {
                var block = (Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckAnswer*) global::Module1.@new(0x18uL);
                Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckAnswer* packet;
                try
                {
                    if (block != null)
                    {
                        // details is cast numerically to opresult_details_t, so each managed value
                        // reaches the native side as its underlying number.
                        packet = global::Module1.ConstructAlarmAckAnswer(block, (Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckRequest*) request.m_packet, result,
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
                    // Reached with constructed false only when the construct call, or reading
                    // request.m_packet, threw.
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

        unsafe internal AlarmAckAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmAckRequest*)packet.m_packet)
        {
        }
    }
}
