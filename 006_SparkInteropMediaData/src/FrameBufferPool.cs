/*
 * Keeps a bounded set of reusable frame buffers, split into a free list and a list of buffers
 * currently handed out. A request first reuses the first free video buffer large enough. Otherwise
 * it creates a new one while the total stays under Capacity, or replaces a free buffer when the
 * pool is full. The chosen buffer is write-locked and wrapped in a used-buffer record, which can
 * later be found or unlocked by its data pointer. One lock object guards both lists, and Clear or
 * Dispose disposes every buffer the pool holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Spark.Utils;

using PixelFormat = System.Windows.Media.PixelFormat;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Class to creat or distribute frame buffer instances
    /// </summary>
    public class FrameBufferPool : IDisposable
    {
        #region Members

        /// <summary>
        /// Taken by every method that reads or changes either list.
        /// </summary>
        private object buffersLock;

        private List<UsedFrameBuffer> usedBuffers;

        private List<FrameBuffer> freeBuffers;

        private bool disposed;

        #endregion

        #region C'tor

        public FrameBufferPool(ushort capacity)
        {
            Capacity = capacity;

            buffersLock = new object();
            usedBuffers = new List<UsedFrameBuffer>();
            freeBuffers = new List<FrameBuffer>();

            disposed = false;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Caps the combined count of free and used buffers, not their total size in bytes.
        /// </summary>
        public ushort Capacity { get; protected set; }

        #endregion

        #region Methods

        /// <summary>
        /// Provide an instance of a VideoFrameBuffer that is big enough
        /// and return a locked MappedData instance
        /// </summary>
        public UsedVideoFrameBuffer GetAndLockVideoFrameBuffer(uint width, uint height, PixelFormat pixelFormat, int millisecondsTimeout = 500)
        {
            // Converts the frame dimensions and pixel format into a byte size with
            // VideoFrameBuffer.calculateSize, then uses the size-based overload.
            return GetAndLockVideoFrameBuffer(VideoFrameBuffer.calculateSize(width, height, pixelFormat), millisecondsTimeout);
        }

        /// <summary>
        /// Provide an instance of a VideoFrameBuffer that is big enough
        /// and return a locked MappedData instance
        /// </summary>
        public UsedVideoFrameBuffer GetAndLockVideoFrameBuffer(ulong size, int millisecondsTimeout = 500)
        {
            lock (buffersLock)
            {
                // First fit rather than best fit: free buffers are searched in list order, and
                // only VideoFrameBuffer instances are considered for reuse.
                VideoFrameBuffer freeBuffer = freeBuffers.OfType<VideoFrameBuffer>().FirstOrDefault(b => b.TotalSize >= size);

                if (freeBuffer == null)
                {
                    // Replace buffer
                    if (freeBuffers.Count + usedBuffers.Count < Capacity)
                    {
                        freeBuffer = new VideoFrameBuffer(size, 0);
                    }
                    else if (freeBuffers.Count > 0)
                    {
                        FrameBuffer buffer = freeBuffers.FirstOrDefault();
                        freeBuffers.Remove(buffer);
                        buffer.Dispose();
                        freeBuffer = new VideoFrameBuffer(size, 0);
                    }
                }
                else
                {
                    freeBuffers.Remove(freeBuffer);
                }

                if (freeBuffer != null)
                {
                    // The write lock waits up to millisecondsTimeout (500 ms by default). A null
                    // result means the lock was not obtained, and the method returns null without
                    // registering the buffer as used.
                    IDisposable<MappedData> m = freeBuffer.LockWrite(millisecondsTimeout);
                    if (m != null)
                    {
                        UsedVideoFrameBuffer usedBuffer = new UsedVideoFrameBuffer(this, freeBuffer, m);
                        usedBuffers.Add(usedBuffer);
                        return usedBuffer;
                    }
                    freeBuffers.Add(freeBuffer);
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the used frame buffer with the given ptr.
        /// </summary>
        public UsedVideoFrameBuffer GetUsedVideoFrameBuffer(IntPtr bufferPtr)
        {
            lock (buffersLock)
            {
                // A buffer matches on either its base pointer or its offset pointer, so callers
                // may pass whichever one they hold.
                return usedBuffers.OfType<UsedVideoFrameBuffer>().FirstOrDefault(b => b.BufferPtrWithoutOffset == bufferPtr || b.BufferPtr == bufferPtr);
            }
        }

        public void UnlockFrameBuffer(IntPtr bufferPtr)
        {
            lock (buffersLock)
            {
                // Does nothing when no used buffer matches the pointer.
                UsedFrameBuffer usedBuffer = usedBuffers.FirstOrDefault(b => b.BufferPtrWithoutOffset == bufferPtr || b.BufferPtr == bufferPtr);
                if (usedBuffer != null)
                {
                    usedBuffer.Dispose();
                }
            }
        }

        /// <summary>
        /// Disposes all used and free buffers and empties the pool.
        /// </summary>
        public void Clear()
        {
            lock (buffersLock)
            {
                // Disposes from a copy of the used list, so the list may change while buffers are
                // disposed without breaking the iteration.
                usedBuffers.ToList().ForEach(ub => ub.Dispose());
                freeBuffers.ForEach(b => b.Dispose());

                usedBuffers.Clear();
                freeBuffers.Clear();
            }
        }

        /// <summary>
        /// Moves a buffer from the used list to the end of the free list. It is the only shown code
        /// that returns a buffer for reuse.
        /// </summary>
        internal void SetFreeBuffer(UsedFrameBuffer usedBuffer)
        {
            lock (buffersLock)
            {
                freeBuffers.Add(usedBuffer.Buffer);
                usedBuffers.Remove(usedBuffer);
            }
        }

        #endregion

        #region IDisposable Implementation

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose, or the finalizer after an explicit Dispose, do
            // nothing.
            if (!disposed)
            {
                Clear();

                disposed = true;
            }
        }

        ~FrameBufferPool()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
