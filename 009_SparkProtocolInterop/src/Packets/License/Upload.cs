using System;
using System.Runtime.InteropServices;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.License
{
  public class Upload : InterModulePacket
  {
      public Upload(string filename, byte[] data, uint size, bool overwrite, Guid src_module, Guid dst_module)
          : base(WireIdOf(typeof(Upload)), src_module, dst_module, Guid.Empty)
      {
          SetField("filename", filename);
          SetField("data", data);
          SetField("size", size);
          SetField("overwrite", overwrite);
      }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new Upload((cppWrapper.Packets.License.Upload*)packet); }

  #region Constructors for C++ Wrapper

    internal unsafe Upload(cppWrapper.Packets.License.Upload* packet) : base((cppWrapper.Packet.Ipc.InterModulePacket*)packet) { }

  #endregion
  }

  public class UploadAnswer : Upload
  {
      public bool Result { get { return GetFieldOr("result", false); } }

      public UploadDetails Details { get { return GetFieldOr("details", default(UploadDetails)); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new UploadAnswer((cppWrapper.Packets.License.UploadAnswer*)packet); }

    #region New C# Packet Constructors

    public unsafe UploadAnswer(Upload request, [MarshalAs(UnmanagedType.U1)] bool result, UploadDetails details)
      : base((cppWrapper.Packets.License.Upload*)null)
    {
      unsafe
      {
        m_packet = (cppWrapper.Packet.Ipc.Packet*)Module1.new_UploadAnswer(
          (cppWrapper.Packets.License.Upload*)request.m_packet,
          result,
          (Spark.Protocol.Packets.License.upload_details_t)details);
      }
    }
    #endregion

    #region Constructors for C++ Wrapper

    internal unsafe UploadAnswer(cppWrapper.Packets.License.UploadAnswer * packet)
      : base((cppWrapper.Packets.License.Upload *)packet) { }
    
    internal unsafe UploadAnswer(Packet.Ipc.Packet packet)
      : base((cppWrapper.Packets.License.Upload *)packet.m_packet) { }
    #endregion
  }
}
