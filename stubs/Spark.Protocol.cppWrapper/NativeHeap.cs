// Stand-in for the native Spark protocol stack: native memory blocks and the state the stand-in keeps for each.
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

namespace Spark.Protocol.cppWrapper
{
    /// <summary>Zeroed native blocks; the stand-in's managed state of a block is kept beside it, keyed by its address.</summary>
    public static unsafe class NativeHeap
    {
        private static readonly ConcurrentDictionary<long, object> s_states = new ConcurrentDictionary<long, object>();

        public static void* New(ulong size)
        {
            var block = Marshal.AllocHGlobal((IntPtr)(long)Math.Max(size, 1ul));
            for (ulong i = 0; i < size; i++) ((byte*)block)[i] = 0;
            return (void*)block;
        }

        public static void Delete(void* block)
        {
            if (block == null) return;
            object state;
            s_states.TryRemove((long)block, out state);
            Marshal.FreeHGlobal((IntPtr)block);
        }

        public static void* Set(void* block, object state)
        {
            if (block != null) s_states[(long)block] = state;
            return block;
        }

        public static T Get<T>(void* block) where T : class
        {
            object state;
            return block != null && s_states.TryGetValue((long)block, out state) ? state as T : null;
        }
    }
}
