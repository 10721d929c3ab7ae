using System;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.EvaPerimeterCredentialTransfer
{
    public class Download : InterModulePacket
    {
        public Download(Guid src_module, Guid dst_module)
            : base(WireIdOf(typeof(Download)), src_module, dst_module, Guid.Empty) { }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new Download((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe Download(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class DownloadAnswer : Download
    {
        public bool Result { get { return GetFieldOr("result", false); } }
        /// <summary>The EVA server's address and ports, and the credentials to reach it.</summary>
        public string Ip { get { return GetFieldOr("ip", string.Empty); } }
        public uint Port { get { return GetFieldOr("port", 0u); } }
        public uint PublicPort { get { return GetFieldOr("public_port", 0u); } }
        public string User { get { return GetFieldOr("user", string.Empty); } }
        public string Password { get { return GetFieldOr("password", string.Empty); } }
        public string Id_Spark { get { return GetFieldOr("id_spark", string.Empty); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new DownloadAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe DownloadAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }
}
