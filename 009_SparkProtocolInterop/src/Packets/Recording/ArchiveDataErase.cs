using System;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Recording
{
  public class ArchiveDataErase : InterModulePacket
  {
      public ArchiveDataErase(Guid archive, System.Collections.Generic.List<Guid> streams, DateTime start, DateTime stop, Guid src_module, Guid dst_module)
          : base(WireIdOf(typeof(ArchiveDataErase)), src_module, dst_module, Guid.Empty)
      {
          SetField("archive", archive);
          SetField("streams", streams);
          SetField("start", start);
          SetField("stop", stop);
      }

      /// <summary>Each stream's outcome.</summary>
      public System.Collections.Generic.List<Tuple<Guid, bool>> Result { get { return GetFieldOr<System.Collections.Generic.List<Tuple<Guid, bool>>>("result", null) ?? new System.Collections.Generic.List<Tuple<Guid, bool>>(); } }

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
