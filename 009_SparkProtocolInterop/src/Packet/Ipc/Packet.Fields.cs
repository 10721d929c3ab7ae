/*
 * Named fields of the native packet, for the request and answer members that read or write one
 * value (the native packet keeps each field under its wire name).
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    public partial class Packet
    {
        /// <summary>The field's value, or the fallback when the packet has no such field.</summary>
        internal unsafe T GetFieldOr<T>(string name, T fallback)
        {
            var value = cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetField(m_packet, name);
            if (value == null) return fallback;
            if (value is T) return (T)value;
            if (typeof(T).IsEnum) return (T)System.Enum.ToObject(typeof(T), value);
            if (value is System.IConvertible && typeof(System.IConvertible).IsAssignableFrom(typeof(T))) return (T)System.Convert.ChangeType(value, typeof(T));
            return fallback;
        }

        internal unsafe void SetField(string name, object value)
        {
            cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_SetField(m_packet, name, value);
        }

        /// <summary>Makes the native packet of the type's wire id for a packet built from managed values.</summary>
        internal unsafe void NewNative(System.Type type, params object[] fields)
        {
            m_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)Spark.Protocol.cppWrapper.NativePacket.Request(
                Spark.Protocol.cppWrapper.NativeHeap.New(24), Spark.Protocol.Interop.Convert.ToUid(WireIdOf(type)), default(boost.uuids.uuid), default(boost.uuids.uuid), fields);
        }

        /// <summary>Copies the packet's data field into the buffer (when given); returns the data's size.</summary>
        internal uint CopyData(byte[] buffer)
        {
            var data = GetFieldOr<byte[]>("data", null) ?? new byte[0];
            if (buffer != null) System.Array.Copy(data, buffer, System.Math.Min(buffer.Length, data.Length));
            return (uint)data.Length;
        }

        /// <summary>The wire id the packet registry gives a packet type.</summary>
        internal static System.Guid WireIdOf(System.Type type)
        {
            return Defines[type].Item1;
        }
    }
}
