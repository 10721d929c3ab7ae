using System;
using System.Runtime.InteropServices;
using System.Threading;
using Spark.Utils;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// A block of unmanaged memory holding one frame, with its timestamps and index.
    /// Readers and a writer take it through <see cref="LockRead(int)"/> and <see cref="LockWrite(int)"/>;
    /// a lock may be released from another thread than the one that took it (the decoder locks, the pool unlocks).
    /// </summary>
    [Serializable]
    public abstract class FrameBuffer : IDisposable, ICloneable
    {
        protected bool disposed;

        protected string memoryMappedFileName;

        [NonSerialized]
        private IntPtr memory;

        [NonSerialized]
        private object lockSync = new object();

        private int readers;

        private bool writer;

        protected FrameBuffer(ulong size, ulong offset)
        {
            Size = size;
            Offset = offset;
            TotalSize = checked(size + offset);
            memory = Marshal.AllocHGlobal(new IntPtr(checked((long)TotalSize)));
        }

        /// <summary>
        /// Size of the block: <see cref="Size"/> plus the offset.
        /// </summary>
        public ulong TotalSize { get; private set; }

        /// <summary>
        /// Size of the frame data after the offset.
        /// </summary>
        public ulong Size { get; private set; }

        /// <summary>
        /// Bytes in front of the frame data.
        /// </summary>
        public ulong Offset { get; private set; }

        public DateTime UtcFrameTime { get; set; }

        public double NormalPlayTime { get; set; }

        public uint FrameIndex { get; set; }

        /// <summary>
        /// Locks the buffer for reading; several readers may hold it together.
        /// </summary>
        /// <returns>The mapped data, released on dispose; null when the lock was not had within the timeout.</returns>
        public IDisposable<MappedData> LockRead(int millisecondsTimeout = Timeout.Infinite)
        {
            if (!Enter(false, millisecondsTimeout))
                return null;
            return DisposableExtention.Create(new MappedData(memory, Offset), () => Exit(false));
        }

        /// <summary>
        /// Locks the buffer for writing; the writer holds it alone.
        /// </summary>
        /// <returns>The mapped data, released on dispose; null when the lock was not had within the timeout.</returns>
        public IDisposable<MappedData> LockWrite(int millisecondsTimeout = Timeout.Infinite)
        {
            if (!Enter(true, millisecondsTimeout))
                return null;
            return DisposableExtention.Create(new MappedData(memory, Offset), () => Exit(true));
        }

        private bool Enter(bool write, int millisecondsTimeout)
        {
            if (disposed)
                throw new ObjectDisposedException(GetType().Name);

            int start = Environment.TickCount;
            lock (lockSync)
            {
                while (writer || (write && readers > 0))
                {
                    int wait = Timeout.Infinite;
                    if (millisecondsTimeout != Timeout.Infinite)
                    {
                        wait = millisecondsTimeout - (Environment.TickCount - start);
                        if (wait <= 0)
                            return false;
                    }
                    Monitor.Wait(lockSync, wait);
                }

                if (write)
                    writer = true;
                else
                    readers++;
                return true;
            }
        }

        private void Exit(bool write)
        {
            lock (lockSync)
            {
                if (write)
                    writer = false;
                else if (readers > 0)
                    readers--;
                Monitor.PulseAll(lockSync);
            }
        }

        public abstract object Clone();

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (memory != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(memory);
                    memory = IntPtr.Zero;
                }
                disposed = true;
            }
        }

        ~FrameBuffer()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
