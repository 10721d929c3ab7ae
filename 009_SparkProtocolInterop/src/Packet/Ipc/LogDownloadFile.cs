namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class LogDownloadFile : Packet
    {
        unsafe internal LogDownloadFile(Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFile* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }
    }
}
