using System;
using System.Runtime.InteropServices;

using Spark.Protocol.Interop;
using Spark.Protocol.Interop.Packet;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Streaming.Playback
{
  public class StreamAction : InterModulePacket
  {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new StreamAction((cppWrapper.Packets.Streaming.Playback.StreamAction*)packet); }

    public enum ActionType
    {
      None = 0,
      Play = 1,
      PlayFromTimestamp,
      PlayAtSpeed,
      Pause,
      GetFrame,
      Resume,
      Stop,
      Previous,
      Next
    }
    
    #region New C# Packet Constructor

    public unsafe StreamAction(Guid stream, ActionType action, Guid src_module, Guid dst_module) : base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_StreamAction(
          Spark.Protocol.Interop.Convert.ToUid(stream),
          (Spark.Protocol.Packets.Streaming.Playback.StreamAction.ActionType)action,
          Spark.Protocol.Interop.Convert.ToUid(src_module),
          Spark.Protocol.Interop.Convert.ToUid(dst_module));
      }
    }

    #endregion
    
    #region Constructors for C# Wrapper

    internal unsafe StreamAction(cppWrapper.Packets.Streaming.Playback.StreamAction* packet)
      : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

    #endregion
  }

  public class StreamActionAnswer : StreamAction
  {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new StreamActionAnswer((cppWrapper.Packets.Streaming.Playback.StreamActionAnswer*)packet); }

    #region New C# Packet Constructor

    public unsafe StreamActionAnswer(StreamAction request, OperationResult result)
      : base((cppWrapper.Packets.Streaming.Playback.StreamAction*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_StreamActionAnswer(
          (Spark.Protocol.cppWrapper.Packets.Streaming.Playback.StreamAction*)request.m_packet,
          (Spark.Protocol.Packets.Streaming.OperationResult)result);
      }
    }

    #endregion
    
    #region Constructors for C# Wrapper

    internal unsafe StreamActionAnswer(cppWrapper.Packets.Streaming.Playback.StreamActionAnswer* packet)
      : base((cppWrapper.Packets.Streaming.Playback.StreamAction*)packet) { }

    internal unsafe StreamActionAnswer(Packet.Ipc.Packet packet)
      : base((cppWrapper.Packets.Streaming.Playback.StreamAction*)packet.m_packet) { }

    #endregion
  }
}
