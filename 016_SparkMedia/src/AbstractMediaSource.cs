using System;
using System.Collections.Generic;
using log4net;
using Spark.Interop.MediaData;
using Spark.Utils.Exceptions;
using PixelFormat = System.Windows.Media.PixelFormat;

namespace Spark.Media
{
    /// <summary>
    /// Base of the media sources: holds the id, the acquisition parameters and the last error,
    /// lends decoded-frame buffers from its pool, raises the events through the FireOn* methods
    /// and turns a native error code into an exception.
    /// </summary>
    public abstract class AbstractMediaSource : IBaseMediaSource
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AbstractMediaSource));

        /// <summary>
        /// Frame buffers lent to the decoder: one per decoder queue slot, plus the ones being presented.
        /// </summary>
        public static readonly ushort FRAME_BUFFER_POOL_EXTRA_CAPACITY = 4;

        protected uint lastError;

        protected FrameBufferPool managedBufferPool;

        private readonly HashSet<Guid> disabledMediaSources = new HashSet<Guid>();

        private bool abstractDisposed;

        protected AbstractMediaSource(Guid id, AcquisitionParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            Uid = id;
            Parameters = parameters;
            StreamInfo = new MediaStreamInfo();
            SupportedPixelFormats = new List<PixelFormat>();
            managedBufferPool = new FrameBufferPool((ushort)(parameters.VideoDecodersQueueSize + FRAME_BUFFER_POOL_EXTRA_CAPACITY));
            IsInit = true;
        }

        #region Properties

        public Guid Uid { get; private set; }

        public AcquisitionParameters Parameters { get; private set; }

        public DownloadParameters DownloadParameters { get; protected set; }

        public MediaStreamInfo StreamInfo { get; protected set; }

        public List<PixelFormat> SupportedPixelFormats { get; protected set; }

        public virtual bool IsInit { get; protected set; }

        public abstract MediaSourceStatus Status { get; }

        public virtual uint LastError { get { return lastError; } }

        public abstract bool IsPlaying { get; }
        public abstract bool IsPausing { get; }
        public abstract bool IsPaused { get; }
        public abstract bool IsStopped { get; }
        public abstract bool IsStarting { get; }
        public abstract bool IsStopping { get; }
        public abstract bool IsFaulted { get; }
        public abstract bool IsStoppedEndStream { get; }
        public abstract bool IsEndOfStream { get; }
        public abstract bool IsInDownload { get; }
        public abstract bool IsPauseSupported { get; }
        public abstract bool IsTrickPlaySupported { get; }
        public abstract bool IsFrameStepByStepSupported { get; }
        public abstract bool IsSeekToSingleFrameSupported { get; }
        public abstract bool HasMultipleMediaSources { get; }

        #endregion

        #region Commands

        public abstract void Play();
        public abstract void Play(float scale);
        public abstract void Play(DateTime? startTime, DateTime? stopTime, float scale = 1);
        public abstract void Pause();
        public abstract void Stop();
        public abstract void WaitForStop();
        public abstract void GetPreviousFrame();
        public abstract void GetNextFrame();

        /// <summary>
        /// Shows the single frame at the timestamp: plays from it to it.
        /// </summary>
        public virtual void GetFrame(DateTime timestamp)
        {
            Play(timestamp, timestamp, 1);
        }

        public abstract void Download();
        public abstract void Download(DownloadParameters parameters);
        public abstract void Download(DownloadParameters parameters, float scale);
        public abstract void Download(DownloadParameters parameters, DateTime? startTime, DateTime? stopTime, float scale = 1);
        public abstract void StopDownload();
        public abstract void WaitForStopDownload();

        public abstract void ResetPlaybackCriticalPerformances();
        public abstract void ResetDownloadCriticalPerformances();

        public virtual void AddVideoMediaSource(Guid mediaSourceUid, MediaSourceParameters parameters, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            parameters.Uid = mediaSourceUid;
            Parameters.VideoMediaSourcesParameters.Add(parameters);
        }

        public virtual void AddMetadataMediaSource(Guid mediaSourceUid, MediaSourceParameters parameters, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            parameters.Uid = mediaSourceUid;
            Parameters.MetadataMediaSourcesParameters.Add(parameters);
        }

        public virtual bool IsMediaSourceEnabled(Guid mediaSourceUid)
        {
            lock (disabledMediaSources)
            {
                return !disabledMediaSources.Contains(mediaSourceUid);
            }
        }

        public virtual void EnableMediaSource(Guid mediaSourceUid)
        {
            lock (disabledMediaSources)
            {
                disabledMediaSources.Remove(mediaSourceUid);
            }
        }

        public virtual void DisableMediaSource(Guid mediaSourceUid)
        {
            lock (disabledMediaSources)
            {
                disabledMediaSources.Add(mediaSourceUid);
            }
        }

        #endregion

        #region Events

        public event EventHandler OnStart;
        public event EventHandler OnPause;
        public event EventHandler OnStop;
        public event OnErrorEventHandler OnError;
        public event OnErrorEventHandler OnDownloadError;
        public event OnStatusChangedEventHandler OnStatusChanged;
        public event OnAdditionalMediaSourceStatusChangedEventHandler OnAdditionalMediaSourceStatusChanged;
        public event OnAdditionalMediaSourceOutOfSyncEventHandler OnAdditionalMediaSourceOutOfSync;
        public event OnNewVideoFrameBufferEventHandler OnNewVideoFrameBuffer;
        public event OnNewHwVideoFrameEventHandler OnNewHwVideoFrame;
        public event OnVideoFrameCorruptedOrNotFoundEventHandler OnVideoFrameCorruptedOrNotFound;
        public event OnFirstMediaBufferDownloadedEventHandler OnFirstMediaBufferDownloaded;
        public event OnStatisticsUpdatedEventHandler OnStatisticsUpdated;
        public event OnDownloadStatisticsUpdatedEventHandler OnDownloadStatisticsUpdated;
        public event OnMediaStreamInfoChangedEventHandler OnMediaStreamInfoChanged;
        public event OnPlaybackCriticalPerformancesEventHandler OnPlaybackCriticalPerformances;
        public event OnPlaybackPausedForCriticalPerformancesEventHandler OnPlaybackPausedForCriticalPerformances;
        public event EventHandler OnPlaybackResumedForCriticalPerformances;
        public event OnDownloadCriticalPerformancesEventHandler OnDownloadCriticalPerformances;
        public event OnDownloadPausedForCriticalPerformancesEventHandler OnDownloadPausedForCriticalPerformances;
        public event EventHandler OnDownloadResumedForCriticalPerformances;

        protected void FireOnStart() { OnStart?.Invoke(this, EventArgs.Empty); }

        protected void FireOnPause() { OnPause?.Invoke(this, EventArgs.Empty); }

        protected void FireOnStop() { OnStop?.Invoke(this, EventArgs.Empty); }

        protected void FireOnError(MediaSourceErrorArgs e)
        {
            lastError = e.ErrorCode;
            OnError?.Invoke(this, e);
        }

        protected void FireOnDownloadError(MediaSourceErrorArgs e)
        {
            lastError = e.ErrorCode;
            OnDownloadError?.Invoke(this, e);
        }

        protected void FireOnStatusChanged(StatusArgs e) { OnStatusChanged?.Invoke(this, e); }

        protected void FireOnAdditionalMediaSourceStatusChanged(AdditionalMediaSourceStatusArgs e) { OnAdditionalMediaSourceStatusChanged?.Invoke(this, e); }

        protected void FireOnAdditionalMediaSourceOutOfSync(AdditionalMediaSourceOutOfSyncArgs e) { OnAdditionalMediaSourceOutOfSync?.Invoke(this, e); }

        protected void FireOnNewVideoFrameBuffer(VideoFrameBufferArgs e) { OnNewVideoFrameBuffer?.Invoke(this, e); }

        protected void FireOnNewHwVideoFrame(HwVideoFrameArgs e) { OnNewHwVideoFrame?.Invoke(this, e); }

        protected void FireOnVideoFrameCorruptedOrNotFound(VideoFrameCorruptedOrNotFoundArgs e) { OnVideoFrameCorruptedOrNotFound?.Invoke(this, e); }

        protected void FireOnFirstMediaBufferDownloaded(FirstMediaBufferDownloadedArgs e) { OnFirstMediaBufferDownloaded?.Invoke(this, e); }

        protected void FireOnStatisticsUpdated(StatisticsArgs e) { OnStatisticsUpdated?.Invoke(this, e); }

        protected void FireOnDownloadStatisticsUpdated(DownloadStatisticsArgs e) { OnDownloadStatisticsUpdated?.Invoke(this, e); }

        protected void FireOnMediaStreamInfoChanged(MediaStreamInfoArgs e)
        {
            StreamInfo = e.StreamInfo;
            OnMediaStreamInfoChanged?.Invoke(this, e);
        }

        protected void FireOnPlaybackCriticalPerformances(PlaybackCriticalPerformancesArgs e) { OnPlaybackCriticalPerformances?.Invoke(this, e); }

        protected void FireOnPlaybackPausedForCriticalPerformances(PlaybackPausedForCriticalPerformancesArgs e) { OnPlaybackPausedForCriticalPerformances?.Invoke(this, e); }

        protected void FireOnPlaybackResumedForCriticalPerformances() { OnPlaybackResumedForCriticalPerformances?.Invoke(this, EventArgs.Empty); }

        protected void FireOnDownloadCriticalPerformances(DownloadCriticalPerformancesArgs e) { OnDownloadCriticalPerformances?.Invoke(this, e); }

        protected void FireOnDownloadPausedForCriticalPerformances(DownloadPausedForCriticalPerformancesArgs e) { OnDownloadPausedForCriticalPerformances?.Invoke(this, e); }

        protected void FireOnDownloadResumedForCriticalPerformances() { OnDownloadResumedForCriticalPerformances?.Invoke(this, EventArgs.Empty); }

        #endregion

        #region Exception handling

        /// <summary>
        /// Throws the exception that stands for a nonzero error code (see <see cref="ReturnCodes"/>); does nothing for 0.
        /// </summary>
        protected void ThrowException(uint errorCode, string message)
        {
            if (errorCode == ReturnCodes.SUCCESS)
            {
                return;
            }

            lastError = errorCode;
            switch (errorCode)
            {
                case ReturnCodes.ERROR_BAD_ALLOC:
                    throw new BadAllocException(message);
                case ReturnCodes.ERROR_ARGUMENT_NULL:
                    throw new ArgumentNullException(message);
                case ReturnCodes.ERROR_INVALID_ARGUMENT:
                    throw new ArgumentException(message);
                case ReturnCodes.ERROR_NOT_INIT:
                    throw new NotInitException(message);
                case ReturnCodes.ERROR_OPERATION_NOT_VALID:
                    throw new InvalidOperationException(message);
                case ReturnCodes.ERROR_TIMED_OUT:
                    throw new TimeoutException(message);
                default:
                    throw new Exception(message);
            }
        }

        /// <summary>
        /// Logs the message and throws as <see cref="ThrowException"/>.
        /// </summary>
        protected void ThrowExceptionAndLogMessage(uint errorCode, string message)
        {
            if (errorCode != ReturnCodes.SUCCESS)
            {
                log.Error(message);
            }
            ThrowException(errorCode, message);
        }

        #endregion

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            if (!abstractDisposed)
            {
                if (disposing && managedBufferPool != null)
                {
                    managedBufferPool.Dispose();
                }
                IsInit = false;
                abstractDisposed = true;
            }
        }

        ~AbstractMediaSource()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
