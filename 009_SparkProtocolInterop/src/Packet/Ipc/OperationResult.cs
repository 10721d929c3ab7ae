namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class OperationResult : Packet
    {
        // Fields
        protected Packet m_source;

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
