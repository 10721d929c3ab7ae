namespace Spark.Media.Pipeline
{
    /// <summary>
    /// The pipeline stage whose queue made the playback critical.
    /// </summary>
    public enum PlaybackCriticalPerformancesSources
    {
        None,
        VideoDecoder,
        TimedFrameBufferSync,
        IndexedFrameBufferSync,
        LowProcessingFps
    }

    /// <summary>
    /// The pipeline stage whose queue made the download critical.
    /// </summary>
    public enum DownloadCriticalPerformancesSources
    {
        None,
        VideoDecoder,
        VideoEncoder,
        Format,
        TimedFrameBufferSync,
        IndexedFrameBufferSync
    }
}
