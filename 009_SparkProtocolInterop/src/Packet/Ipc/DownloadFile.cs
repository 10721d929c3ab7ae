namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class DownloadFile : Packet
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DownloadFile((Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFile*)packet); }

        unsafe internal DownloadFile(Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFile* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }
    }
}
