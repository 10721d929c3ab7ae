namespace Spark.Interop.MediaData
{
    /// <summary>
    /// The PlaybackCriticalPerformancesSources enumerator.
    /// </summary>
    public enum PlaybackCriticalPerformancesSources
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
        /// The 'TimedFrameBufferSync' value type.
        /// </summary>
        TimedFrameBufferSync,

        /// <summary>
        /// The 'IndexedFrameBufferSync' value type.
        /// </summary>
        IndexedFrameBufferSync,
                        
        /// <summary>
        /// The 'LowProcessingFps' value type.
        /// </summary>
        LowProcessingFps
    }
}
