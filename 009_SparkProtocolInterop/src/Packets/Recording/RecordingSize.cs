using System;
using System.Runtime.InteropServices;

using Spark.Protocol.Interop.Packet.Ipc;


namespace Spark.Protocol.Interop.Packets.Recording
{
  public class RecordingSize : InterModulePacket
  {
    public RecordingSize(Guid stream, DateTime min, DateTime max, Guid src_module, Guid dst_module) : base(0)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_RecordingSize(
          Spark.Protocol.Interop.Packet.Ipc.Convert.ToUid(stream),
          Spark.Protocol.Interop.Packet.Ipc.Convert.ToFileTime(min),
          Spark.Protocol.Interop.Packet.Ipc.Convert.ToFileTime(max),
          Spark.Protocol.Interop.Packet.Ipc.Convert.ToUid(src_module),
          Spark.Protocol.Interop.Packet.Ipc.Convert.ToUid(dst_module));
      }
    }
    internal unsafe RecordingSize(cppWrapper.Packets.Recording.RecordingSize* packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

  }

  public class RecordingSizeAnswer : RecordingSize
  {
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
