namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class UploadFile : Packet
    {
        unsafe internal UploadFile(Spark.Protocol.cppWrapper.Packet.Ipc.UploadFile* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }
    }
}
