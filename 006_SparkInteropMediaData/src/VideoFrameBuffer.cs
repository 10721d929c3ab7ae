using System;
using System.Windows.Media;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Encapsulates a video frame and metadata such as timestamps.
    /// It can be serialized and sent almost anywhere.
    /// </summary>
    [Serializable()]
    public class VideoFrameBuffer : FrameBuffer
    {
        #region Construction

        /// <summary>
        /// Crea una nuova istanza di <see cref="VideoFrameBuffer"/>.
        /// </summary>
        /// <param name="size"></param>
        /// <param name="offset"></param>
        public VideoFrameBuffer(UInt64 size, UInt64 offset = 0)
            : base(size, offset)
        {
            Width = 0;
            Height = 0;
            PixelFormat = System.Windows.Media.PixelFormats.Bgr24;
            Stride = 0;
        }

        /// <summary>
        /// Crea una nuova istanza di <see cref="VideoFrameBuffer"/>.
        /// </summary>
        /// <param name="width">The image width.</param>
        /// <param name="height">The image height.</param>
        /// <param name="pixelFormat">The image pixel format.</param>
        public VideoFrameBuffer(UInt32 width, UInt32 height, PixelFormat pixelFormat)
            : base(calculateSize(width, height, pixelFormat), 0)
        {
            this.memoryMappedFileName = Guid.NewGuid().ToString();
            Width = width;
            Height = height;
            PixelFormat = pixelFormat;
            Stride = calculateStride(width, PixelFormat);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Ottiene o imposta la larghezza dell'immagine.
        /// </summary>
        public UInt32 Width { get; set; }

        /// <summary>
        /// Ottiene o imposta l'altezza dell'immagine.
        /// </summary>
        public UInt32 Height { get; set; }

        /// <summary>
        /// Ottiene o imposta il formato pixel dell'immagine.
        /// </summary>
        public PixelFormat PixelFormat { get; set; }

        /// <summary>
        /// Ottiene o imposta lo Stride dell'immagine.
        /// <para>Sappiamo che abbia scritto che ora lo Stride è sempre impostato dolo dopo Size del VideoFrameBuffer
        /// ma lasciatelo public altrimenti il test di .VideoFrameBuffer non funzionano.</para>
        /// </summary>
        public UInt32 Stride { get; set; }

        /// <summary>
        /// Calculate the frame buffer stride, which is the image scanline in bytes.
        /// </summary>
        /// <param name="width">Image width.</param>
        /// <param name="pixelFormat">Image pixel format.</param>
        /// <returns>The image stride, i.e. the size in bytes of the image scanline.</returns>
        /// <exception cref="System.ArgumentException">If the width argument is negative or zero.</exception>
        internal static UInt32 calculateStride(UInt32 width, PixelFormat pixelFormat)
        {
            if (width <= 0)
                throw new System.ArgumentException("Video buffer 'width' cannot be negative or 0.", "width");

            return checked((width * (UInt32)pixelFormat.BitsPerPixel + 7) / 8 + 15) & (~(UInt32)15);
        }

        /// <summary>
        /// Calculates the frame buffer size in bytes.
        /// </summary>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        /// <param name="pixelFormats">Image pixel format.</param>
        /// <returns>The image size in bytes.</returns>
        internal static System.UInt64 calculateSize(UInt32 width, UInt32 height, PixelFormat pixelFormats)
        {
            if (width <= 0)
            {
                throw new System.ArgumentException("Video buffer 'width' cannot be negative or 0.", "width");
            }
            if (height <= 0)
            {
                throw new System.ArgumentException("Video buffer 'height' cannot be negative or 0.", "height");
            }
            return checked(height * calculateStride(width, pixelFormats));
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            if (disposed)
                throw new ObjectDisposedException(GetType().Name,
                    "Cannot Clone() the video frame buffer. Object has been disposed.");

            var ret = (Width == 0 || Height == 0)
                ? new VideoFrameBuffer(Size, Offset)
                : new VideoFrameBuffer(Width, Height, PixelFormat);
            ret.Width = Width;
            ret.Height = Height;
            ret.PixelFormat = PixelFormat;
            ret.Stride = Stride;

            using (var thisBuff = LockRead())
            {
                using (var thatBuff = ret.LockWrite())
                {
                    Spark.Utils.Win32.kernel32.CopyMemory(thatBuff.Value.Scan0PtrWithoutOffset,
                        thisBuff.Value.Scan0PtrWithoutOffset,
                        (uint)ret.TotalSize);
                }
            }
            ret.UtcFrameTime = this.UtcFrameTime;
            ret.NormalPlayTime = this.NormalPlayTime;
            ret.FrameIndex = this.FrameIndex;

            return ret;
        }

        #endregion       

    }
}
