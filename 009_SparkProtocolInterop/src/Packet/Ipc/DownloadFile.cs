/*
 * Wraps a request that names a node and a file. Managed code builds it by passing a null pointer
 * to the base and then handing NewNative the type and name/value pairs. Create and the internal
 * constructor wrap a native DownloadFile pointer that already exists.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class DownloadFile : Packet
    {
        public unsafe DownloadFile(System.Guid node, string filename) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)null)
        {
            NewNative(typeof(DownloadFile), "node", node, "filename", filename);
        }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DownloadFile((Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFile*)packet); }

        unsafe internal DownloadFile(Spark.Protocol.cppWrapper.Packet.Ipc.DownloadFile* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }
    }
}
