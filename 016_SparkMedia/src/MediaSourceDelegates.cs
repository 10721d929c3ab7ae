namespace Spark.Media
{
    public delegate void OnErrorEventHandler(object sender, MediaSourceErrorArgs e);

    public delegate void OnStatusChangedEventHandler(object sender, StatusArgs e);

    public delegate void OnAdditionalMediaSourceStatusChangedEventHandler(object sender, AdditionalMediaSourceStatusArgs e);

    public delegate void OnAdditionalMediaSourceOutOfSyncEventHandler(object sender, AdditionalMediaSourceOutOfSyncArgs e);

    public delegate void OnPlaybackCriticalPerformancesEventHandler(object sender, PlaybackCriticalPerformancesArgs e);

    public delegate void OnPlaybackPausedForCriticalPerformancesEventHandler(object sender, PlaybackPausedForCriticalPerformancesArgs e);

    public delegate void OnDownloadCriticalPerformancesEventHandler(object sender, DownloadCriticalPerformancesArgs e);

    public delegate void OnDownloadPausedForCriticalPerformancesEventHandler(object sender, DownloadPausedForCriticalPerformancesArgs e);

    public delegate void OnNewVideoFrameBufferEventHandler(object sender, VideoFrameBufferArgs e);

    public delegate void OnNewHwVideoFrameEventHandler(object sender, HwVideoFrameArgs e);

    public delegate void OnVideoFrameCorruptedOrNotFoundEventHandler(object sender, VideoFrameCorruptedOrNotFoundArgs e);

    public delegate void OnFirstMediaBufferDownloadedEventHandler(object sender, FirstMediaBufferDownloadedArgs e);

    public delegate void OnStatisticsUpdatedEventHandler(object sender, StatisticsArgs e);

    public delegate void OnDownloadStatisticsUpdatedEventHandler(object sender, DownloadStatisticsArgs e);

    public delegate void OnMediaStreamInfoChangedEventHandler(object sender, MediaStreamInfoArgs e);
}
