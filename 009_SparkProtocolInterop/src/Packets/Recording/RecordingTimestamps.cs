using System;
using System.Runtime.InteropServices;

using Spark.Protocol.Interop.Packet.Ipc;

using record = Spark.Protocol.Packets.Recording;

using Spark.Protocol.Interop;
using Spark.Protocol.Interop.Packet;
namespace Spark.Protocol.Interop.Packets.Recording
{
  //RecordingTimestamps

  public class RecordingTimestamps : InterModulePacket
  {
    #region New C# Packet Constructor

    public RecordingTimestamps(Guid stream, DateTime min, DateTime max, Guid src_module, Guid dst_module)
      : base(0)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_RecordingTimestamps(
          Spark.Protocol.Interop.Packet.Ipc.Convert.ToUid(stream),
          Spark.Protocol.Interop.Packet.Ipc.Convert.ToFileTime(min),
          Spark.Protocol.Interop.Packet.Ipc.Convert.ToFileTime(max),
          Spark.Protocol.Interop.Packet.Ipc.Convert.ToUid(src_module),
          Spark.Protocol.Interop.Packet.Ipc.Convert.ToUid(dst_module));
      }
    }

    #endregion
    
    #region Constructors for C# Wrapper

    internal unsafe RecordingTimestamps(cppWrapper.Packets.Recording.RecordingTimestamps* packet)
      : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

    #endregion

  }

  public class RecordingTimestampsAnswer : RecordingTimestamps
  {
    #region Constructors for C# Wrapper

    internal unsafe RecordingTimestampsAnswer(cppWrapper.Packets.Recording.RecordingTimestampsAnswer* packet) 
      : base((cppWrapper.Packets.Recording.RecordingTimestamps*)packet) { }

    internal unsafe RecordingTimestampsAnswer(Packet.Ipc.Packet packet) 
      : base((cppWrapper.Packets.Recording.RecordingTimestamps*)packet.m_packet) { }

    #endregion
  }
}
