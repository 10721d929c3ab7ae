using System;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Memory of a locked <see cref="FrameBuffer"/>: the start of the whole block and the start of the data after the offset.
    /// </summary>
    public class MappedData
    {
        internal MappedData(IntPtr scan0PtrWithoutOffset, ulong offset)
        {
            Scan0PtrWithoutOffset = scan0PtrWithoutOffset;
            Scan0Ptr = new IntPtr(scan0PtrWithoutOffset.ToInt64() + (long)offset);
        }

        /// <summary>
        /// Pointer to the frame data (the block start plus the buffer offset).
        /// </summary>
        public IntPtr Scan0Ptr { get; private set; }

        /// <summary>
        /// Pointer to the start of the block.
        /// </summary>
        public IntPtr Scan0PtrWithoutOffset { get; private set; }
    }
}
