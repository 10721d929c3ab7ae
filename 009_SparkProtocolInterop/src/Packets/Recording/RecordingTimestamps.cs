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
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new RecordingTimestamps((cppWrapper.Packets.Recording.RecordingTimestamps*)packet); }

    #region New C# Packet Constructor

    public unsafe RecordingTimestamps(Guid stream, DateTime min, DateTime max, Guid src_module, Guid dst_module)
      : base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_RecordingTimestamps(
          Spark.Protocol.Interop.Convert.ToUid(stream),
          Spark.Protocol.Interop.Convert.ToFileTime(min),
          Spark.Protocol.Interop.Convert.ToFileTime(max),
          Spark.Protocol.Interop.Convert.ToUid(src_module),
          Spark.Protocol.Interop.Convert.ToUid(dst_module));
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
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new RecordingTimestampsAnswer((cppWrapper.Packets.Recording.RecordingTimestampsAnswer*)packet); }

    #region Constructors for C# Wrapper

    internal unsafe RecordingTimestampsAnswer(cppWrapper.Packets.Recording.RecordingTimestampsAnswer* packet) 
      : base((cppWrapper.Packets.Recording.RecordingTimestamps*)packet) { }

    internal unsafe RecordingTimestampsAnswer(Packet.Ipc.Packet packet) 
      : base((cppWrapper.Packets.Recording.RecordingTimestamps*)packet.m_packet) { }

    #endregion
  }
}
