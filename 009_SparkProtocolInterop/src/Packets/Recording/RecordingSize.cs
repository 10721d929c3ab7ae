using System;
using System.Runtime.InteropServices;

using Spark.Protocol.Interop.Packet.Ipc;


namespace Spark.Protocol.Interop.Packets.Recording
{
  public class RecordingSize : InterModulePacket
  {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new RecordingSize((cppWrapper.Packets.Recording.RecordingSize*)packet); }

    public unsafe RecordingSize(Guid stream, DateTime min, DateTime max, Guid src_module, Guid dst_module) : base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_RecordingSize(
          Spark.Protocol.Interop.Convert.ToUid(stream),
          Spark.Protocol.Interop.Convert.ToFileTime(min),
          Spark.Protocol.Interop.Convert.ToFileTime(max),
          Spark.Protocol.Interop.Convert.ToUid(src_module),
          Spark.Protocol.Interop.Convert.ToUid(dst_module));
      }
    }
    public RecordingSize(Guid stream, DateTime min, DateTime max) : this(stream, min, max, Guid.Empty, Guid.Empty) { }
    internal unsafe RecordingSize(cppWrapper.Packets.Recording.RecordingSize* packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

  }

  public class RecordingSizeAnswer : RecordingSize
  {
    /// <summary>The bytes recorded inside the asked range.</summary>
    public unsafe Int64 Result
    {
      get { var value = cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetField(m_packet, "result"); return value != null ? (Int64)value : 0; }
    }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new RecordingSizeAnswer((cppWrapper.Packets.Recording.RecordingSizeAnswer*)packet); }

    public unsafe RecordingSizeAnswer(RecordingSize request, Int64 result) : base((cppWrapper.Packets.Recording.RecordingSize*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_RecordingSizeAnswer((cppWrapper.Packets.Recording.RecordingSize*)request.m_packet, result);
      }
    }
    internal unsafe RecordingSizeAnswer(cppWrapper.Packets.Recording.RecordingSizeAnswer* packet) : base((cppWrapper.Packets.Recording.RecordingSize*)packet) { }
    internal unsafe RecordingSizeAnswer(Packet.Ipc.Packet packet) : base((cppWrapper.Packets.Recording.RecordingSize*)packet.m_packet) { }
  }
}
