/*
 * Wraps a request that uploads bytes to a node under a filename. Managed code passes the base a
 * null pointer and hands NewNative four name/value pairs, with size passed separately from data.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    public class UploadFile : Packet
    {
        public unsafe UploadFile(System.Guid node, string filename, byte[] data, uint size) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)null)
        {
            NewNative(typeof(UploadFile), "node", node, "filename", filename, "data", data, "size", size);
        }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new UploadFile((Spark.Protocol.cppWrapper.Packet.Ipc.UploadFile*)packet); }

        unsafe internal UploadFile(Spark.Protocol.cppWrapper.Packet.Ipc.UploadFile* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*) packet)
        {
        }
    }
}
