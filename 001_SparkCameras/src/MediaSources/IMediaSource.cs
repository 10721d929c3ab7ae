/*
 * Declares the contract for one playable camera media source: the device, the stream in use, the
 * supported pixel formats and download parameters. Its state can be read as a single Status value
 * or through a set of boolean flags. Callers drive it with Play, Pause, Stop and Download, and
 * each stop call has a Wait partner. Every control method returns void, so frames, errors,
 * statistics, status and stream-info changes, and performance alerts for playback and download all
 * arrive through events. The source is disposable, so whoever owns it must dispose it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Spark.Client.Sdk;
using Spark.Interop.MediaData;
using Spark.Media;
namespace Spark.Cameras.MediaSources
{
    public interface IMediaSource : IDisposable
    {
        IDevice Camera { get; }
        IStream CurrentEncoder { get; }
        Guid MediaSourceId { get; }
        List<PixelFormat> SupportedPixelFormats { get; }
        /// <summary>
        /// Status holds the state as one value, and the Is flags further down give a boolean view
        /// of the same kind of information.
        /// </summary>
        MediaSourceStatus Status { get; }
        MediaStreamInfo StreamInfo { get; }
        DownloadParameters DownloadParameters { get; }
        /// <summary>
        /// A failure is exposed as a flag, a numeric code and an unlocalized message string.
        /// </summary>
        bool IsInError { get; }
        uint LastError { get; }
        string LastErrorUnlocalizedMessage { get; }
        bool IsPlaying { get; }
        bool IsPaused { get; }
        bool IsPausing { get; }
        bool IsStopped { get; }
        bool IsStoppedEndStream { get; }
        bool IsStarting { get; }
        bool IsStopping { get; }
        bool IsFaulted { get; }
        bool IsEndOfStream { get; }
        bool IsInDownload { get; }
        bool IsPauseSupported { get; }
        bool IsTrickPlaySupported { get; }
        void Play();
        void Stop();
        void WaitForStop();
        void Pause();
        void Download();
        void StopDownload();
        void WaitForStopDownload();
        void ResetPlaybackCriticalPerformances();
        void ResetDownloadCriticalPerformances();

        event EventHandler OnStart;
        event EventHandler OnPause;
        event EventHandler OnStop;
        event OnNewVideoFrameBufferEventHandler OnNewVideoFrameBuffer;
        event OnVideoFrameCorruptedOrNotFoundEventHandler OnVideoFrameCorruptedOrNotFound;
        event OnFirstMediaBufferDownloadedEventHandler OnFirstMediaBufferDownloaded;
        event OnErrorEventHandler OnError;
        event OnStatisticsUpdatedEventHandler OnStatisticsUpdated;
        event OnStatusChangedEventHandler OnStatusChanged;
        event OnMediaStreamInfoChangedEventHandler OnMediaStreamInfoChanged;
        event OnDownloadStatisticsUpdatedEventHandler OnDownloadStatisticsUpdated;
        event OnErrorEventHandler OnDownloadError;
        event OnPlaybackCriticalPerformancesEventHandler OnPlaybackCriticalPerformances;
        event OnDownloadCriticalPerformancesEventHandler OnDownloadCriticalPerformances;
        event OnDownloadPausedForCriticalPerformancesEventHandler OnDownloadPausedForCriticalPerformances;
        event EventHandler OnDownloadResumedForCriticalPerformances;
    }
}
