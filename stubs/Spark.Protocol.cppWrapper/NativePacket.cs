// Stand-in for the native Spark protocol stack: an IPC packet (wire type, ids, fields) held by a native block.
using System;
using System.Collections.Generic;
using boost.uuids;

namespace Spark.Protocol.cppWrapper
{
    public sealed unsafe class NativePacket
    {
        public Guid Type;
        public Guid Uid = Guid.NewGuid();
        public Guid RequestUid;
        public Guid Source;
        public Guid Destination;
        public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
        public readonly Dictionary<string, Delegate> Callbacks = new Dictionary<string, Delegate>();

        /// <summary>The stand-in's own wire id for the n-th packet type.</summary>
        public static uuid WireId(int n)
        {
            return new uuid { g = new Guid(n, 0x5350, 0x4b, 0x73, 0x74, 0x61, 0x6e, 0x64, 0x69, 0x6e, 0x00) };
        }

        public static byte[] Copy(byte* data, ulong size)
        {
            var bytes = new byte[data == null ? 0ul : size];
            for (ulong i = 0; i < (ulong)bytes.Length; i++) bytes[i] = data[i];
            return bytes;
        }

        public static NativePacket Of(void* packet)
        {
            return NativeHeap.Get<NativePacket>(packet);
        }

        public object this[string field]
        {
            get { object value; return Fields.TryGetValue(field, out value) ? value : null; }
        }

        private static void Fill(NativePacket packet, object[] fields)
        {
            for (int i = 0; i + 1 < fields.Length; i += 2)
                packet.Fields[(string)fields[i]] = fields[i + 1];
        }

        public static void* Request(void* block, uuid type, uuid source, uuid destination, params object[] fields)
        {
            if (block == null) return null;
            var packet = new NativePacket { Type = type.g, Source = source.g, Destination = destination.g };
            Fill(packet, fields);
            return NativeHeap.Set(block, packet);
        }

        /// <summary>An answer carries the request's fields, goes back to the request's source and names the request.</summary>
        public static void* Answer(void* block, uuid type, void* request, params object[] fields)
        {
            if (block == null) return null;
            var answer = new NativePacket { Type = type.g };
            var asked = Of(request);
            if (asked != null)
            {
                foreach (var field in asked.Fields) answer.Fields[field.Key] = field.Value;
                answer.RequestUid = asked.Uid;
                answer.Source = asked.Destination;
                answer.Destination = asked.Source;
            }
            Fill(answer, fields);
            return NativeHeap.Set(block, answer);
        }
    }
}
