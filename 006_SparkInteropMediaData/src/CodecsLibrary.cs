namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Types of codecs library.
    /// </summary>
    public enum CodecsLibrary
    {
        FFmpeg,
        Cuda,

        Ffmpeg = FFmpeg,

        FFmbn = FFmpeg,

        Automatic,

        IntelIPP,

        Native_DXVA,
    }
}
