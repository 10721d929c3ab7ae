using System;
using System.Windows.Media;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Аппаратный кадр.
    /// </summary>
    public abstract class HwFrame
    {
        /// <summary>
        /// Момент кадра по координированному всемирному времени.
        /// </summary>
        public abstract DateTime UtcFrameTime { get; }

        /// <summary>
        /// Нормальное воспроизводимое время.
        /// </summary>
        public abstract double NormalPlayTime { get; }

        /// <summary>
        /// Номер кадра.
        /// </summary>
        public abstract uint FrameIndex { get; }
    }

    /// <summary>
    /// Аппаратный видеокадр.
    /// </summary>
    public abstract class HwVideoFrame : HwFrame
    {
        /// <summary>
        /// Ширина видеопотока в пикселах.
        /// </summary>
        public abstract uint Width { get; }

        /// <summary>
        /// Высота видеопотока в пикселах.
        /// </summary>
        public abstract uint Height { get; }

        /// <summary>
        /// Формат пикселя видеопотока.
        /// </summary>
        public abstract PixelFormat PixelFormat { get; }
    }
}
