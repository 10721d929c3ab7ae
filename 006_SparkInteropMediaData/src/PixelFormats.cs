namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Represents the possible pixel formats that can be processed by Spark frame buffers.
    /// </summary>
    public enum PixelFormats
    {
        /// <summary>
        /// No pixel format.
        /// </summary>
        None = -1,

        /// <summary>
        /// Gray scale image with 8 bit depth.
        /// </summary>
        Gray8 = 0,

        /// <summary>
        /// Gray scale image with 16 bit depth.
        /// </summary>
        Gray16,

        /// <summary>
        /// A 24 bit RGB image.
        /// </summary>
        Rgb24,

        /// <summary>
        /// A 24 bit inverted RGB image.
        /// </summary>
        Bgr24,

        /// <summary>
        /// A 32 bit RGBA image.
        /// </summary>
        Bgra32,

        /// <summary>
        /// A 32 bit inverted RGBA image.
        /// </summary>
        Bgr032,

        /// <summary>
        /// A 48 bit RGB image.
        /// </summary>
        Rgb48,

        /// <summary>
        /// A YUV420p image format the is the YUVJ420p without the J.
        /// </summary>
        YUV420p,

        /// <summary>
        /// A YUV422p image format the is the YUVJ422p withou the J.
        /// </summary>
        YUV422p,

        /// <summary>
        /// A YUV444p image format the is the YUVJ444p withou the J.
        /// </summary>
        YUV444p,

        /// <summary>
        /// A YUVJ420p image
        /// </summary>
        YUVJ420p,

        /// <summary>
        /// A YUVJ422p image
        /// </summary>
        YUVJ422p,

        /// <summary>
        /// A YUVJ444p image
        /// </summary>
        YUVJ444p,

        Unknown = None,
    };
}
