using System;
using System.Collections.Generic;
using Spark.Interop.MediaData;
using PixelFormat = System.Windows.Media.PixelFormat;

namespace Spark.Media
{
    /// <summary>
    /// A media source: opens the streams its acquisition parameters name, plays them
    /// (frames through <see cref="OnNewVideoFrameBuffer"/>) or downloads them to a file.
    /// </summary>
    public interface IBaseMediaSource : IDisposable
    {
        Guid Uid { get; }

        AcquisitionParameters Parameters { get; }

        DownloadParameters DownloadParameters { get; }

        MediaStreamInfo StreamInfo { get; }

        List<PixelFormat> SupportedPixelFormats { get; }

        MediaSourceStatus Status { get; }

        uint LastError { get; }

        bool IsInit { get; }
        bool IsPlaying { get; }
        bool IsPausing { get; }
        bool IsPaused { get; }
        bool IsStopped { get; }
        bool IsStarting { get; }
        bool IsStopping { get; }
        bool IsFaulted { get; }
        bool IsStoppedEndStream { get; }
        bool IsEndOfStream { get; }
        bool IsInDownload { get; }
        bool IsPauseSupported { get; }
        bool IsTrickPlaySupported { get; }
        bool IsFrameStepByStepSupported { get; }
        bool IsSeekToSingleFrameSupported { get; }
        bool HasMultipleMediaSources { get; }

        void Play();
        void Play(float scale);
        void Play(DateTime? startTime, DateTime? stopTime, float scale = 1);
        void Pause();
        void Stop();
        void WaitForStop();
        void GetPreviousFrame();
        void GetNextFrame();
        void GetFrame(DateTime timestamp);

        void Download();
        void Download(DownloadParameters parameters);
        void Download(DownloadParameters parameters, float scale);
        void Download(DownloadParameters parameters, DateTime? startTime, DateTime? stopTime, float scale = 1);
        void StopDownload();
        void WaitForStopDownload();

        void ResetPlaybackCriticalPerformances();
        void ResetDownloadCriticalPerformances();

        void AddVideoMediaSource(Guid mediaSourceUid, MediaSourceParameters parameters, MediaFramesPresenterStreamSyncParameters presenterParameters);
        void AddMetadataMediaSource(Guid mediaSourceUid, MediaSourceParameters parameters, MediaFramesPresenterStreamSyncParameters presenterParameters);
        bool IsMediaSourceEnabled(Guid mediaSourceUid);
        void EnableMediaSource(Guid mediaSourceUid);
        void DisableMediaSource(Guid mediaSourceUid);

        event EventHandler OnStart;
        event EventHandler OnPause;
        event EventHandler OnStop;
        event OnErrorEventHandler OnError;
        event OnErrorEventHandler OnDownloadError;
        event OnStatusChangedEventHandler OnStatusChanged;
        event OnAdditionalMediaSourceStatusChangedEventHandler OnAdditionalMediaSourceStatusChanged;
        event OnAdditionalMediaSourceOutOfSyncEventHandler OnAdditionalMediaSourceOutOfSync;
        event OnNewVideoFrameBufferEventHandler OnNewVideoFrameBuffer;
        event OnNewHwVideoFrameEventHandler OnNewHwVideoFrame;
        event OnVideoFrameCorruptedOrNotFoundEventHandler OnVideoFrameCorruptedOrNotFound;
        event OnFirstMediaBufferDownloadedEventHandler OnFirstMediaBufferDownloaded;
        event OnStatisticsUpdatedEventHandler OnStatisticsUpdated;
        event OnDownloadStatisticsUpdatedEventHandler OnDownloadStatisticsUpdated;
        event OnMediaStreamInfoChangedEventHandler OnMediaStreamInfoChanged;
        event OnPlaybackCriticalPerformancesEventHandler OnPlaybackCriticalPerformances;
        event OnPlaybackPausedForCriticalPerformancesEventHandler OnPlaybackPausedForCriticalPerformances;
        event EventHandler OnPlaybackResumedForCriticalPerformances;
        event OnDownloadCriticalPerformancesEventHandler OnDownloadCriticalPerformances;
        event OnDownloadPausedForCriticalPerformancesEventHandler OnDownloadPausedForCriticalPerformances;
        event EventHandler OnDownloadResumedForCriticalPerformances;
    }
}
