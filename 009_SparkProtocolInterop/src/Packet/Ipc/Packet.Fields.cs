/*
 * Named fields of the native packet, for the request and answer members that read or write one
 * value (the native packet keeps each field under its wire name); a list of native records (each
 * its members by name) reads as the managed records whose fields have those names.
 */
namespace Spark.Protocol.Interop.Packet.Ipc
{
    public partial class Packet
    {
        /// <summary>The field's value, or the fallback when the packet has no such field.</summary>
        internal unsafe T GetFieldOr<T>(string name, T fallback)
        {
            var value = ToManaged(cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetField(m_packet, name), typeof(T));
            return value != null ? (T)value : fallback;
        }

        /// <summary>A native value as the managed type, or null when it cannot be one.</summary>
        private static object ToManaged(object value, System.Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return System.Enum.ToObject(type, value);
            if (value is System.IConvertible && typeof(System.IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type);
            var native = value as System.Collections.Generic.IEnumerable<System.Collections.Generic.IDictionary<string, object>>;
            if (native == null || !type.IsGenericType || type.GetGenericTypeDefinition() != typeof(System.Collections.Generic.IEnumerable<>)) return null;
            // native records: each member sets the record's field of its name (case and underscores aside)
            var records = new System.Collections.Generic.List<System.Collections.Generic.IDictionary<string, object>>(native);
            var recordType = type.GetGenericArguments()[0];
            var managed = System.Array.CreateInstance(recordType, records.Count);
            for (int i = 0; i < records.Count; i++)
            {
                var record = System.Activator.CreateInstance(recordType);
                foreach (var member in records[i])
                {
                    var field = recordType.GetField(member.Key.Replace("_", ""), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
                    var fieldValue = field != null ? ToManaged(member.Value, field.FieldType) : null;
                    if (fieldValue != null) field.SetValue(record, fieldValue);
                }
                managed.SetValue(record, i);
            }
            return managed;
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
