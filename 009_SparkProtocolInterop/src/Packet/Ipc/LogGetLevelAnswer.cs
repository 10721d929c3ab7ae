/*
 * Extends the level request with a Level property read directly from the native packet.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class LogGetLevelAnswer : LogGetLevel
    {
        /// <summary>The level the node or module logs at.</summary>
        public unsafe ushort Level
        {
            // A missing field gives 0; otherwise System.Convert.ToUInt16 converts the value. A
            // boxed 3 gives 3, and a value above 65535 or below zero throws OverflowException.
            get { var value = cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetField(m_packet, "level"); return value != null ? System.Convert.ToUInt16(value) : (ushort)0; }
        }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogGetLevelAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevelAnswer*)packet); }

        unsafe internal LogGetLevelAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevelAnswer* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevel*) packet)
        {
        }

        unsafe internal LogGetLevelAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.LogGetLevel*)packet.m_packet)
        {
        }
    }
}
