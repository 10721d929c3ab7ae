namespace Spark.Interop.MediaData
{
    /// <summary>
    /// The DownloadCriticalPerformancesSources enumerator.
    /// </summary>
    public enum DownloadCriticalPerformancesSources
    {
        /// <summary>
        /// The 'None' value type.
        /// </summary>
        None,

        /// <summary>
        /// The 'VideoDecoder' value type.
        /// </summary>
        VideoDecoder,

        /// <summary>
        /// The 'VideoEncoder' value type.
        /// </summary>
        VideoEncoder,

        /// <summary>
        /// The 'Format' value type.
        /// </summary>
        Format,

        /// <summary>
        /// The 'TimedFrameBufferSync' value type.
        /// </summary>
        TimedFrameBufferSync,

        /// <summary>
        /// The 'IndexedFrameBufferSync' value type.
        /// </summary>
        IndexedFrameBufferSync
    }
}
