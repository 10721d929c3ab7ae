namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class UploadFile : Packet
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new UploadFile((Spark.Protocol.cppWrapper.Packet.Ipc.UploadFile*)packet); }

        unsafe internal UploadFile(Spark.Protocol.cppWrapper.Packet.Ipc.UploadFile* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }
    }
}
