namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class DownloadFile : Packet
    {
        unsafe internal DownloadFile(Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFile* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }
    }
}
