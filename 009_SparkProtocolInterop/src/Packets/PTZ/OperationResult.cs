using Spark.Protocol.Interop;
using Spark.Protocol.Interop.Packet;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.PTZ
{
  public class OperationResult : InterModulePacket
  {
      public OperationResultType Result { get { return GetFieldOr("result", OperationResultType.Unknown); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new OperationResult((cppWrapper.Packets.PTZ.OperationResult*)packet); }

    #region New C# Packet Constructor

    public unsafe OperationResult(InterModulePacket request, OperationResultType result) : base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_OperationResult(
        (cppWrapper.Packet.Ipc.InterModulePacket*)request.m_packet,
          (Spark.Protocol.Packets.PTZ.operation_result)result);
      }
    }

    #endregion

    #region Constructors for C# Wrapper

    internal unsafe OperationResult(cppWrapper.Packets.PTZ.OperationResult* packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }
    internal unsafe OperationResult(Packet.Ipc.Packet packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet.m_packet) { }

    #endregion
  }
}
