using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Recording
{
  public class ArchiveDataErase : InterModulePacket
  {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new ArchiveDataErase((cppWrapper.Packets.Recording.ArchiveDataErase*)packet); }

    internal unsafe ArchiveDataErase(cppWrapper.Packets.Recording.ArchiveDataErase* packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

  }

  public class ArchiveDataEraseAnswer : ArchiveDataErase
  {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new ArchiveDataEraseAnswer((cppWrapper.Packets.Recording.ArchiveDataEraseAnswer*)packet); }

    internal unsafe ArchiveDataEraseAnswer(cppWrapper.Packets.Recording.ArchiveDataEraseAnswer* packet)
      : base((cppWrapper.Packets.Recording.ArchiveDataErase*)packet) { }
    internal unsafe ArchiveDataEraseAnswer(Packet.Ipc.Packet packet)
      : base((cppWrapper.Packets.Recording.ArchiveDataErase*)packet.m_packet) { }
  }
}
