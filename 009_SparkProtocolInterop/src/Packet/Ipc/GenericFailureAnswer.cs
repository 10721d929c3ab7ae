/*
 * Wraps a failure answer from a native pointer. It exposes a Reason enum and a source packet kept
 * in a protected field that subclasses can set.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class GenericFailureAnswer : Packet
    {
        // Nested Types
        public enum Reason
        {
            /// <summary>
            /// Members are listed by name rather than by value, so keep each explicit number when
            /// reordering them.
            /// </summary>
            Busy = 5,
            Generic = 0,
            LicenseError = 4,
            NoResourceFound = 2,
            NotEnoughPrivileges = 1,
            ParamaterFailure = 6,
            WrongParameters = 3
        }

        // Fields
        protected Packet m_source;

        internal static unsafe Packet Create(global::Record093* packet) { return new GenericFailureAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet); }

        internal unsafe GenericFailureAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.Packet* packet) : base(packet) { }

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
