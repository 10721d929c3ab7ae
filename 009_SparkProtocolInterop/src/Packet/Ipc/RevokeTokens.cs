namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class RevokeTokens : Packet
    {
        unsafe public RevokeTokens(Spark.Protocol.cppWrapper.Packet.Ipc.RevokeTokens* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }
    }
}
