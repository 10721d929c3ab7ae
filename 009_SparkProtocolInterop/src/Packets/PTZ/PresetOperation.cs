using System;
using System.Runtime.InteropServices;

using Spark.Protocol.Interop;
using Spark.Protocol.Interop.Packet;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.PTZ
{
  public class PresetOperation : InterModulePacket
  {
      public PresetOperation(Guid ptzcontroller, PresetOperationType type, uint index)
        : this(ptzcontroller, type, index, Guid.Empty, Guid.Empty) { }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new PresetOperation((cppWrapper.Packets.PTZ.PresetOperation*)packet); }

    #region New C# Packet Constructor

    public unsafe PresetOperation(Guid ptzcontroller, PresetOperationType type, uint index, Guid src_module, Guid dst_module) : base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_PresetOperation(
          Spark.Protocol.Interop.Convert.ToUid(ptzcontroller),
          (Spark.Protocol.Packets.PTZ.preset_operation_type)type,
          index,
          Spark.Protocol.Interop.Convert.ToUid(src_module),
          Spark.Protocol.Interop.Convert.ToUid(dst_module));
      }
    }

    #endregion

    #region Constructors for C# Wrapper

    internal unsafe PresetOperation(cppWrapper.Packets.PTZ.PresetOperation* packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

    #endregion
  }



  public class TourOperation : InterModulePacket
  {



      public TourOperation(Guid ptzcontroller, TourOperationType type, uint index)



        : this(ptzcontroller, type, index, Guid.Empty, Guid.Empty) { }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new TourOperation((cppWrapper.Packets.PTZ.TourOperation*)packet); }

    #region New C# Packet Constructor

    public unsafe TourOperation(Guid ptzcontroller, TourOperationType type, uint index, Guid src_module, Guid dst_module) : base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_TourOperation(
          Spark.Protocol.Interop.Convert.ToUid(ptzcontroller),
          (Spark.Protocol.Packets.PTZ.tour_operation_type)type,
          index,
          Spark.Protocol.Interop.Convert.ToUid(src_module),
          Spark.Protocol.Interop.Convert.ToUid(dst_module));
      }
    }

    #endregion

    #region Constructors for C# Wrapper

    internal unsafe TourOperation(cppWrapper.Packets.PTZ.TourOperation* packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

    #endregion
  }



  public class FocusOperation : InterModulePacket
  {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new FocusOperation((cppWrapper.Packets.PTZ.FocusOperation*)packet); }

    #region New C# Packet Constructor

    public unsafe FocusOperation(Guid ptzcontroller, FocusOperationType type, Guid src_module, Guid dst_module) : base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_FocusOperation(
          Spark.Protocol.Interop.Convert.ToUid(ptzcontroller),
          (Spark.Protocol.Packets.PTZ.focus_operation_type)type,
          Spark.Protocol.Interop.Convert.ToUid(src_module),
          Spark.Protocol.Interop.Convert.ToUid(dst_module));
      }
    }
    #endregion

    #region Constructors for C# Wrapper

    internal unsafe FocusOperation(cppWrapper.Packets.PTZ.FocusOperation* packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

    #endregion
  }



  public class IrisOperation : InterModulePacket
  {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new IrisOperation((cppWrapper.Packets.PTZ.IrisOperation*)packet); }

    #region New C# Packet Constructor

    public unsafe IrisOperation(Guid ptzcontroller, IrisOperationType type, Guid src_module, Guid dst_module) : base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_IrisOperation(
          Spark.Protocol.Interop.Convert.ToUid(ptzcontroller),
          (Spark.Protocol.Packets.PTZ.iris_operation_type)type,
          Spark.Protocol.Interop.Convert.ToUid(src_module),
          Spark.Protocol.Interop.Convert.ToUid(dst_module));
      }
    }
    #endregion
    
    #region Constructors for C# Wrapper

    internal unsafe IrisOperation(cppWrapper.Packets.PTZ.IrisOperation* packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

    #endregion
  }



  public class ZoomOperation : InterModulePacket
  {



      public ZoomOperation(Guid ptzcontroller, ZoomOperationType type, int Speed)



        : this(ptzcontroller, type, Speed, Guid.Empty, Guid.Empty) { }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new ZoomOperation((cppWrapper.Packets.PTZ.ZoomOperation*)packet); }

    #region New C# Packet Constructor

    public unsafe ZoomOperation(Guid ptzcontroller, ZoomOperationType type, int Speed, Guid src_module, Guid dst_module) : base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_ZoomOperation(
          Spark.Protocol.Interop.Convert.ToUid(ptzcontroller),
          (Spark.Protocol.Packets.PTZ.zoom_operation_type)type,
          Speed,
          Spark.Protocol.Interop.Convert.ToUid(src_module),
          Spark.Protocol.Interop.Convert.ToUid(dst_module));
      }
    }
    #endregion
    
    #region Constructors for C# Wrapper

    internal unsafe ZoomOperation(cppWrapper.Packets.PTZ.ZoomOperation* packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

    #endregion
  }



  public class MoveOperation : InterModulePacket
  {



      public MoveOperation(Guid ptzcontroller, int pan_speed, int tilt_speed, int zoom_speed)



        : this(ptzcontroller, pan_speed, tilt_speed, zoom_speed, Guid.Empty, Guid.Empty) { }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new MoveOperation((cppWrapper.Packets.PTZ.MoveOperation*)packet); }

    #region New C# Packet Constructor

    public unsafe MoveOperation(Guid ptzcontroller, int pan_speed, int tilt_speed, int zoom_speed, Guid src_module, Guid dst_module) : base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_MoveOperation(
          Spark.Protocol.Interop.Convert.ToUid(ptzcontroller),
          pan_speed,
          tilt_speed,
          zoom_speed,
          Spark.Protocol.Interop.Convert.ToUid(src_module),
          Spark.Protocol.Interop.Convert.ToUid(dst_module));
      }
    }

    #endregion

    #region Constructors for C# Wrapper

    internal unsafe MoveOperation(cppWrapper.Packets.PTZ.MoveOperation* packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

    #endregion
  }
}
