using System;
using System.Runtime.InteropServices;

using Spark.Protocol.Interop.Packet.Ipc;


namespace Spark.Protocol.Interop.Packets.Recording
{
  public class RecordingAction : InterModulePacket
  {
      public RecordingAction(Guid stream, ActionType action) : this(stream, action, Guid.Empty, Guid.Empty) { }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new RecordingAction((cppWrapper.Packets.Recording.RecordingAction*)packet); }

    public enum ActionType
    {
      None = 0,
      Start,
      Stop,
      Auto 
    }

    public unsafe RecordingAction(Guid stream, ActionType action, Guid src_module, Guid dst_module) : base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_RecordingAction(
          Spark.Protocol.Interop.Convert.ToUid(stream),
          (Spark.Protocol.Packets.Recording.RecordingAction.ActionType)action,
          Spark.Protocol.Interop.Convert.ToUid(src_module),
          Spark.Protocol.Interop.Convert.ToUid(dst_module));
      }
    }

    internal unsafe RecordingAction(cppWrapper.Packets.Recording.RecordingAction* packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }
  }

  public class RecordingActionAnswer : RecordingAction
  {
      public bool Result { get { return GetFieldOr("result", false); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new RecordingActionAnswer((cppWrapper.Packets.Recording.RecordingActionAnswer*)packet); }

    public unsafe RecordingActionAnswer(RecordingAction request, [MarshalAs(UnmanagedType.U1)] bool result)
      : base((cppWrapper.Packets.Recording.RecordingAction*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_RecordingActionAnswer((cppWrapper.Packets.Recording.RecordingAction*)request.m_packet, result);
      }
    }
    internal unsafe RecordingActionAnswer(cppWrapper.Packets.Recording.RecordingActionAnswer* packet)
      : base((cppWrapper.Packets.Recording.RecordingAction*)packet) { }

    internal unsafe RecordingActionAnswer(Packet.Ipc.Packet packet)
      : base((cppWrapper.Packets.Recording.RecordingAction*)packet.m_packet) { }
  }

}
