/*
 * Wraps an existing native token revocation packet through a public pointer constructor; it has no
 * managed constructor of its own.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class RevokeTokens : Packet
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new RevokeTokens((Spark.Protocol.cppWrapper.Packet.Ipc.RevokeTokens*)packet); }

        unsafe public RevokeTokens(Spark.Protocol.cppWrapper.Packet.Ipc.RevokeTokens* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }
    }
}
