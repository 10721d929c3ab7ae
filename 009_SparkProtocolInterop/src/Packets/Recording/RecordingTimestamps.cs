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

    public RecordingTimestamps(Guid stream, DateTime min, DateTime max)
      : this(stream, min, max, Guid.Empty, Guid.Empty) { }

    /// <summary>Gaps shorter than this between recordings are not reported.</summary>
    public unsafe TimeSpan Filter
    {
      get { var value = cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetField(m_packet, "filter"); return value != null ? Spark.Protocol.Interop.Convert.ToTimeSpan((ulong)value) : TimeSpan.Zero; }
      set { cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_SetField(m_packet, "filter", (ulong)value.Ticks); }
    }

    public unsafe DateTime Begin
    {
      get { return Spark.Protocol.Interop.Convert.ToDateTime((ulong)cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetField(m_packet, "min")); }
    }

    public unsafe DateTime End
    {
      get { return Spark.Protocol.Interop.Convert.ToDateTime((ulong)cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetField(m_packet, "max")); }
    }

    #endregion
    
    #region Constructors for C# Wrapper

    internal unsafe RecordingTimestamps(cppWrapper.Packets.Recording.RecordingTimestamps* packet)
      : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

    #endregion

  }

  public class RecordingTimestampsAnswer : RecordingTimestamps
  {
    /// <summary>The recorded intervals inside the asked range.</summary>
    public unsafe System.Collections.Generic.IEnumerable<Tuple<DateTime, DateTime>> Result
    {
      get { return cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetField(m_packet, "result") as System.Collections.Generic.IEnumerable<Tuple<DateTime, DateTime>> ?? new Tuple<DateTime, DateTime>[0]; }
    }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new RecordingTimestampsAnswer((cppWrapper.Packets.Recording.RecordingTimestampsAnswer*)packet); }

    #region Constructors for C# Wrapper

    internal unsafe RecordingTimestampsAnswer(cppWrapper.Packets.Recording.RecordingTimestampsAnswer* packet) 
      : base((cppWrapper.Packets.Recording.RecordingTimestamps*)packet) { }

    internal unsafe RecordingTimestampsAnswer(Packet.Ipc.Packet packet) 
      : base((cppWrapper.Packets.Recording.RecordingTimestamps*)packet.m_packet) { }

    #endregion
  }
}
