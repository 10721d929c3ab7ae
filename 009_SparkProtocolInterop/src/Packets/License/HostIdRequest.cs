using System;
using System.Runtime.InteropServices;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.License
{
  public class HostIdRequest : InterModulePacket
  {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new HostIdRequest((cppWrapper.Packets.License.HostIdRequest*)packet); }

    #region New C# Packet Constructors

    public unsafe HostIdRequest(Guid src_module, Guid dst_module) : base((cppWrapper.Packet.Ipc.InterModulePacket*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_HostIdRequest(
          Spark.Protocol.Interop.Convert.ToUid(src_module),
          Spark.Protocol.Interop.Convert.ToUid(dst_module));
      }
    }
    #endregion

    #region Constructors for C++ Wrapper

    internal unsafe HostIdRequest(cppWrapper.Packets.License.HostIdRequest* packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

    #endregion
  }

  public class HostIdAnswer : HostIdRequest
  {
      public bool Result { get { return GetFieldOr("result", false); } }

      public HostIdDetails Details { get { return GetFieldOr("details", default(HostIdDetails)); } }

      /// <summary>Copies the packet's data into the buffer (when given); returns the data's size.</summary>
      public uint GetData(byte[] buffer) { return CopyData(buffer); }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new HostIdAnswer((cppWrapper.Packets.License.HostIdAnswer*)packet); }

    #region New C# Packet Constructors

    public unsafe HostIdAnswer(HostIdRequest request, byte[] data, uint size, [MarshalAs(UnmanagedType.U1)] bool result, HostIdDetails details)
      : base((cppWrapper.Packets.License.HostIdRequest*)null)
    {
      unsafe
      {
        byte* data_ptr = null;

        int data_len = data.Length;
        if (data_len > 0)
        {
          data_ptr = (byte*)Module1.malloc((ulong)data_len);
          Spark.Protocol.Interop.Convert.ToByteArray(data, data_ptr);
        }

        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_HostIdAnswer(
          (cppWrapper.Packets.License.HostIdRequest*)request.m_packet,
          data_ptr,
          (ulong)size,
          result,
          (Spark.Protocol.Packets.License.hostid_details_t)details);


        Module1.free(data_ptr);
      }
    }

    public unsafe HostIdAnswer(HostIdRequest request, byte[] data, uint size, [MarshalAs(UnmanagedType.U1)] bool result)
      : base((cppWrapper.Packets.License.HostIdRequest*)null)
    {
      unsafe
      {
        byte* data_ptr = null;

        int data_len = data.Length;
        if (data_len > 0)
        {
          data_ptr = (byte*)Module1.malloc((ulong)data_len);
          Spark.Protocol.Interop.Convert.ToByteArray(data, data_ptr);
        }

        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_HostIdAnswer(
          (cppWrapper.Packets.License.HostIdRequest*)request.m_packet,
          data_ptr,
          (ulong)size,
          result,
          (Spark.Protocol.Packets.License.hostid_details_t)0);


        Module1.free(data_ptr);
      }
    }
    #endregion

    #region Constructors for C++ Wrapper

    internal unsafe HostIdAnswer(cppWrapper.Packets.License.HostIdAnswer* packet) : base((cppWrapper.Packets.License.HostIdRequest*)packet) { }
    internal unsafe HostIdAnswer(Packet.Ipc.Packet packet) : base((cppWrapper.Packets.License.HostIdRequest*)packet.m_packet) { }

    #endregion
  }
}
