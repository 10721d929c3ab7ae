/*
 * Wraps a request for a log file on a node. Managed code passes the base a null pointer and hands
 * NewNative the type plus node and filename pairs. Create wraps an existing native pointer.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class LogDownloadFile : Packet
    {
        public unsafe LogDownloadFile(System.Guid node, string filename) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)null)
        {
            NewNative(typeof(LogDownloadFile), "node", node, "filename", filename);
        }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new LogDownloadFile((Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFile*)packet); }

        unsafe internal LogDownloadFile(Spark.Protocol.cppWrapper.Packet.Ipc.LogDownloadFile* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }
    }
}
