namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Types of codecs library.
    /// </summary>
    public enum CodecsLibrary
    {
        FFmpeg,
        Cuda,

        Automatic,

        IntelIPP,

        Native_DXVA,

        Ffmpeg = FFmpeg,

        FFmbn = FFmpeg,
    }
}
