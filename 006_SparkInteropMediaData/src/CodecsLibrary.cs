namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Types of codecs library.
    /// </summary>
    public enum CodecsLibrary
    {
        FFmpeg,
        Cuda
    }
}
