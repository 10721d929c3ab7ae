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
            return (T)System.Convert.ChangeType(value, typeof(T));
        }

        internal unsafe void SetField(string name, object value)
        {
            cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_SetField(m_packet, name, value);
        }

        /// <summary>The wire id the packet registry gives a packet type.</summary>
        internal static System.Guid WireIdOf(System.Type type)
        {
            return Defines[type].Item1;
        }
    }
}
