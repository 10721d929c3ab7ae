using System;
using Spark.Interop.MediaData;
using PlaybackCriticalPerformancesSources = Spark.Media.Pipeline.PlaybackCriticalPerformancesSources;
using DownloadCriticalPerformancesSources = Spark.Media.Pipeline.DownloadCriticalPerformancesSources;

namespace Spark.Media
{
    public class MediaSourceErrorArgs : EventArgs
    {
        public MediaSourceErrorArgs(uint errorCode, string errorDescription, bool isAnUnrecoverableError)
        {
            ErrorCode = errorCode;
            ErrorDescription = errorDescription;
            IsAnUnrecoverableError = isAnUnrecoverableError;
        }

        public uint ErrorCode { get; private set; }

        public string ErrorDescription { get; private set; }

        public bool IsAnUnrecoverableError { get; private set; }
    }

    public class StatusArgs : EventArgs
    {
        public StatusArgs(MediaSourceStatus oldStatus, MediaSourceStatus newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        public MediaSourceStatus OldStatus { get; private set; }

        public MediaSourceStatus NewStatus { get; private set; }
    }

    public class AdditionalMediaSourceStatusArgs : StatusArgs
    {
        public AdditionalMediaSourceStatusArgs(Guid mediaSourceUid, MediaSourceStatus oldStatus, MediaSourceStatus newStatus)
            : base(oldStatus, newStatus)
        {
            MediaSourceUid = mediaSourceUid;
        }

        public Guid MediaSourceUid { get; private set; }
    }

    public class AdditionalMediaSourceOutOfSyncArgs : EventArgs
    {
        public AdditionalMediaSourceOutOfSyncArgs(Guid mediaSourceUid, bool isOutOfSync, TimeSpan syncTolerance, TimeSpan outOfSyncAvg)
        {
            MediaSourceUid = mediaSourceUid;
            IsOutOfSync = isOutOfSync;
            SyncTolerance = syncTolerance;
            OutOfSyncAvg = outOfSyncAvg;
        }

        public Guid MediaSourceUid { get; private set; }

        public bool IsOutOfSync { get; private set; }

        public TimeSpan SyncTolerance { get; private set; }

        public TimeSpan OutOfSyncAvg { get; private set; }
    }

    public class PlaybackCriticalPerformancesArgs : EventArgs
    {
        public PlaybackCriticalPerformancesArgs(PlaybackCriticalPerformancesSources playbackCriticalPerformancesSource, ushort maxQueueSize)
        {
            PlaybackCriticalPerformancesSource = playbackCriticalPerformancesSource;
            MaxQueueSize = maxQueueSize;
        }

        public PlaybackCriticalPerformancesSources PlaybackCriticalPerformancesSource { get; private set; }

        public ushort MaxQueueSize { get; private set; }
    }

    public class PlaybackPausedForCriticalPerformancesArgs : EventArgs
    {
        public PlaybackPausedForCriticalPerformancesArgs(PlaybackCriticalPerformancesSources pauseSource)
        {
            PauseSource = pauseSource;
        }

        public PlaybackCriticalPerformancesSources PauseSource { get; private set; }
    }

    public class DownloadCriticalPerformancesArgs : EventArgs
    {
        public DownloadCriticalPerformancesArgs(DownloadCriticalPerformancesSources downloadCriticalPerformancesSource, ushort maxQueueSize)
        {
            DownloadCriticalPerformancesSource = downloadCriticalPerformancesSource;
            MaxQueueSize = maxQueueSize;
        }

        public DownloadCriticalPerformancesSources DownloadCriticalPerformancesSource { get; private set; }

        public ushort MaxQueueSize { get; private set; }
    }

    public class DownloadPausedForCriticalPerformancesArgs : EventArgs
    {
        public DownloadPausedForCriticalPerformancesArgs(DownloadCriticalPerformancesSources pauseSource)
        {
            PauseSource = pauseSource;
        }

        public DownloadCriticalPerformancesSources PauseSource { get; private set; }
    }

    public class VideoFrameBufferArgs : EventArgs
    {
        public VideoFrameBufferArgs(VideoFrameBuffer buffer)
        {
            Buffer = buffer;
        }

        /// <summary>
        /// The decoded frame; the receiver owns it (a clone of the pool's buffer).
        /// </summary>
        public VideoFrameBuffer Buffer { get; private set; }

        /// <summary>
        /// The frame's width and height in pixels.
        /// </summary>
        public System.Windows.Size Size
        {
            get { return Buffer == null ? System.Windows.Size.Empty : new System.Windows.Size(Buffer.Width, Buffer.Height); }
        }
    }

    public class HwVideoFrameArgs : EventArgs
    {
        public HwVideoFrameArgs(HwRenderingVideoFrame frame)
        {
            Frame = frame;
        }

        public HwRenderingVideoFrame Frame { get; private set; }
    }

    public class VideoFrameCorruptedOrNotFoundArgs : EventArgs
    {
        public VideoFrameCorruptedOrNotFoundArgs(DateTime utcTimestamp)
        {
            UtcTimestamp = utcTimestamp;
        }

        public DateTime UtcTimestamp { get; private set; }
    }

    public class FirstMediaBufferDownloadedArgs : EventArgs
    {
        public FirstMediaBufferDownloadedArgs(DateTime utcTimestamp)
        {
            UtcTimestamp = utcTimestamp;
        }

        public DateTime UtcTimestamp { get; private set; }
    }

    public class StatisticsArgs : EventArgs
    {
        public StatisticsArgs(double bandwidth, double streamFps)
        {
            Bandwidth = bandwidth;
            StreamFps = streamFps;
        }

        /// <summary>
        /// Acquisition bandwidth in bytes per second.
        /// </summary>
        public double Bandwidth { get; private set; }

        public double StreamFps { get; private set; }
    }

    public class DownloadStatisticsArgs : StatisticsArgs
    {
        public DownloadStatisticsArgs(double bandwidth, double streamFps, double writeBandwidth, double percentage,
            TimeSpan downloadedStreamDuration, TimeSpan? remainingTime, uint lastDownloadedFrameIndex, DateTime lastDownloadedUtcFrameTime)
            : base(bandwidth, streamFps)
        {
            WriteBandwidth = writeBandwidth;
            Percentage = percentage;
            DownloadedStreamDuration = downloadedStreamDuration;
            RemainingTime = remainingTime;
            LastDownloadedFrameIndex = lastDownloadedFrameIndex;
            LastDownloadedUtcFrameTime = lastDownloadedUtcFrameTime;
        }

        public double WriteBandwidth { get; private set; }

        public double Percentage { get; private set; }

        public TimeSpan DownloadedStreamDuration { get; private set; }

        public TimeSpan? RemainingTime { get; private set; }

        public uint LastDownloadedFrameIndex { get; private set; }

        public DateTime LastDownloadedUtcFrameTime { get; private set; }

        // the download runs forward from its start: the last frame's time less the duration downloaded
        public DateTime DownloadUtcStartTime
        {
            get { return LastDownloadedUtcFrameTime - DownloadedStreamDuration; }
        }
    }

    public class MediaStreamInfoArgs : EventArgs
    {
        public MediaStreamInfoArgs(MediaStreamInfo streamInfo)
        {
            StreamInfo = streamInfo;
        }

        public MediaStreamInfo StreamInfo { get; private set; }
    }

    /// <summary>
    /// What the pipeline reports of one video stream.
    /// </summary>
    public class VideoStreamInfo
    {
        public VideoCodecIds CodecId { get; set; }

        public uint Width { get; set; }

        public uint Height { get; set; }

        public double Fps { get; set; }

        public uint BitRate { get; set; }
    }

    /// <summary>
    /// What the pipeline reports of one audio stream.
    /// </summary>
    public class AudioStreamInfo
    {
        public AudioCodecIds CodecId { get; set; }

        public uint BitRate { get; set; }
    }
}
