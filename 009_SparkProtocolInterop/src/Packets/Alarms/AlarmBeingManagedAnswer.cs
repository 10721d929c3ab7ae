/*
 * Wraps the answer to an AlarmBeingManaged packet, either from its own native pointer or from an
 * already wrapped packet's pointer. It adds Result and Details read through GetFieldOr.
 */
namespace Spark.Protocol.Interop.Packets.Alarms
{
    using Spark.Protocol.Interop.Packet.Ipc;

    public class AlarmBeingManagedAnswer : AlarmBeingManaged
    {

        public bool Result { get { return GetFieldOr("result", false); } }


        /// <summary>
        /// Falls back to OpResultDetails.None when the field cannot be read.
        /// </summary>
        public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new AlarmBeingManagedAnswer((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmBeingManagedAnswer*)packet); }

        unsafe internal AlarmBeingManagedAnswer(Spark.Protocol.cppWrapper.Packets.Alarms.AlarmBeingManagedAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmBeingManaged*) packet)
        {
        }

        unsafe internal AlarmBeingManagedAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Alarms.AlarmBeingManaged*)packet.m_packet)
        {
        }
    }
}
