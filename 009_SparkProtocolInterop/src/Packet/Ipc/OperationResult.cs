/*
 * Wraps an operation result packet from a native pointer and exposes the source packet kept in a
 * protected field that subclasses can set.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class OperationResult : Packet
    {
        // Fields
        protected Packet m_source;

        internal static unsafe Packet Create(global::Record093* packet) { return new OperationResult((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet); }

        internal unsafe OperationResult(Spark.Protocol.cppWrapper.Packet.Ipc.Packet* packet) : base(packet) { }

        // Properties
        public virtual Packet SourcePacket
        {
            get
            {
                return this.m_source;
            }
        }
    }
}
