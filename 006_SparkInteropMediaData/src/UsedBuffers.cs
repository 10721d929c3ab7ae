using System;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Буфер управляемого пула буферов.
    /// </summary>
    public class UsedFrameBuffer : IDisposable
    {
        bool disposed = false;
        FrameBufferPool bufferPool;
        FrameBuffer buffer;
        Utils.IDisposable<MappedData> bufferLock;

        internal UsedFrameBuffer(FrameBufferPool bufferPool, FrameBuffer buffer, Utils.IDisposable<MappedData> bufferLock)
        {
            this.bufferPool = bufferPool;
            this.buffer = buffer;
            this.bufferLock = bufferLock;
        }

        /// <summary>
        /// Фремйбуфер.
        /// </summary>
        public FrameBuffer Buffer { get { return buffer; } }

        /// <summary>
        /// Указатель на фремйбуфера без смещения.
        /// </summary>
        public IntPtr BufferPtrWithoutOffset
        {
            get
            {
                if (bufferLock != null && bufferLock.Value != null)
                    return bufferLock.Value.Scan0PtrWithoutOffset;
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Указатель на фремйбуфер.
        /// </summary>
        public IntPtr BufferPtr
        {
            get
            {
                if (bufferLock != null && bufferLock.Value != null)
                    return bufferLock.Value.Scan0Ptr;
                return IntPtr.Zero;
            }
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Очищает текущий экземпляр и все его ресурсы.
        /// </summary>
        /// <param name="disposing">Определяет вызов из <see cref="UsedFrameBuffer.Dispose()"/> или из деструктора.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Очищаем управляемые объекты.
                    if (bufferLock != null)
                    {
                        bufferLock.Dispose();
                    }
                    if (buffer != null)
                    {
                        bufferPool.SetFreeBuffer(this);
                    }
                }

                // Очищаем неуправляемые объекты.
                buffer = null;
                bufferLock = null;
                disposed = true;
            }
        }

        /// <summary>
        /// Очищает текущий экземпляр и все его ресурсы.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }

    /// <summary>
    /// Видеобуфер управляемого пула буферов.
    /// </summary>
    public class UsedVideoFrameBuffer : UsedFrameBuffer
    {
        internal UsedVideoFrameBuffer(FrameBufferPool bufferPool, FrameBuffer buffer, Utils.IDisposable<MappedData> bufferLock)
            : base(bufferPool, buffer, bufferLock)
        {
        }

        /// <summary>
        /// Фремйбуфер.
        /// </summary>
        public new VideoFrameBuffer Buffer { get { return base.Buffer as VideoFrameBuffer; } }
    }
}
