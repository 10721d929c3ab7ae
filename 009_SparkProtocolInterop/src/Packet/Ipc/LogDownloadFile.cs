namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class LogDownloadFile : Packet
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogDownloadFile((Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFile*)packet); }

        unsafe internal LogDownloadFile(Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFile* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }
    }
}
