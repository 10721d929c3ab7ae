namespace Spark.Client.Sdk.Players
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Spark.Interop.MediaData;
    using Spark.Media;

    /// <summary>
    /// Base of the live, playback, export and thumbnails players: it resolves the media source of its
    /// main stream through the <see cref="IBaseMediaSourceResolver"/>, relays the media source's events
    /// as its own and keeps the "can execute" flags of the operations in step with the source's status.
    /// </summary>
    internal abstract class AbstractPlayer : IFrameBufferPlayer
    {
        #region Fields

        protected readonly IBaseMediaSourceResolver resolver;
        protected IBaseMediaSource baseMediaSource;

        private readonly List<Guid> additionalVideoStreams = new List<Guid>();
        private readonly List<Guid> additionalAnalyticsStreams = new List<Guid>();
        private readonly List<Guid> additionalAudioStreams = new List<Guid>();
        private readonly Dictionary<Guid, MediaSourceStatus> additionalStreamsStatus = new Dictionary<Guid, MediaSourceStatus>();
        private readonly Dictionary<Guid, AdditionalMediaSourceOutOfSyncArgs> additionalStreamsSync = new Dictionary<Guid, AdditionalMediaSourceOutOfSyncArgs>();
        private readonly object locker = new object();

        private string lastErrorUnlocalizedMessage;
        private bool canStop;
        private bool canPause;
        private bool canResume;
        private bool disposed;

        #endregion

        #region Constructors

        protected AbstractPlayer(IBaseMediaSourceResolver resolver)
        {
            if (resolver == null)
                throw new ArgumentNullException("resolver");

            this.resolver = resolver;
            Uid = Guid.NewGuid();
            lastErrorUnlocalizedMessage = string.Empty;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Binds the player to its main stream and resolves the media source for it.
        /// </summary>
        protected void InternalInitialize(PlayerParameters parameters, IStream mainSourceStream)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");
            if (mainSourceStream == null)
                throw new ArgumentNullException("mainSourceStream");
            if (baseMediaSource != null)
                throw new InvalidOperationException("The player is already initialized.");

            SourceStream = mainSourceStream;
            ResolveBaseMediaSource(parameters, mainSourceStream);
            if (baseMediaSource == null)
                throw new InvalidOperationException(string.Format("No media source for stream {0} ({1}).", mainSourceStream.DisplayName, mainSourceStream.Uid));

            Subscribe(baseMediaSource);
            RefreshOnCanExecutePlayerOperations();
        }

        protected abstract void ResolveBaseMediaSource(PlayerParameters parameters, IStream mainSourceStream);

        protected virtual AcquisitionParameters CreateAcquisitionParameters(PlayerParameters parameters, IStream mainSourceStream)
        {
            return new AcquisitionParameters
            {
                MainMediaSourceParameters = CreateMediaSourceParameters(mainSourceStream),
                GpuDecoding = parameters.GpuDecoding,
            };
        }

        protected virtual MediaSourceParameters CreateMediaSourceParameters(IStream stream)
        {
            return new MediaSourceParameters
            {
                Uid = stream.Uid,
            };
        }

        #endregion

        #region IPlayer properties

        public Guid Uid { get; private set; }

        public Guid ClientUid { get { return SourceStream != null ? SourceStream.ClientUid : Guid.Empty; } }

        public IClientSdk Client { get { return SourceStream?.Client; } }

        public Guid SourceStreamUid { get { return SourceStream != null ? SourceStream.Uid : Guid.Empty; } }

        public IStream SourceStream { get; private set; }

        public IEnumerable<Guid> AdditionalVideoStreams { get { lock (locker) return additionalVideoStreams.ToArray(); } }

        public IEnumerable<Guid> AdditionalAnalyticsStreams { get { lock (locker) return additionalAnalyticsStreams.ToArray(); } }

        public IEnumerable<Guid> AdditionalAudioStreams { get { lock (locker) return additionalAudioStreams.ToArray(); } }

        public bool HasMultipleSourceStreams { get { return baseMediaSource != null && baseMediaSource.HasMultipleMediaSources; } }

        public bool IsConnected { get { return SourceStream != null && SourceStream.IsConnected; } }

        public AcquisitionParameters AcquisitionParameters { get { return baseMediaSource?.Parameters; } }

        public MediaSourceStatus Status { get { return baseMediaSource != null ? baseMediaSource.Status : default(MediaSourceStatus); } }

        public MediaStreamInfo StreamInfo { get { return baseMediaSource?.StreamInfo; } }

        public bool IsInError { get { return LastError != 0; } }

        public uint LastError { get { return baseMediaSource != null ? baseMediaSource.LastError : 0; } }

        public string LastErrorUnlocalizedMessage { get { return lastErrorUnlocalizedMessage; } }

        public bool IsPlaying { get { return baseMediaSource != null && baseMediaSource.IsPlaying; } }
        public bool IsPaused { get { return baseMediaSource != null && baseMediaSource.IsPaused; } }
        public bool IsPausing { get { return baseMediaSource != null && baseMediaSource.IsPausing; } }
        public bool IsStopped { get { return baseMediaSource == null || baseMediaSource.IsStopped; } }
        public bool IsStoppedEndStream { get { return baseMediaSource != null && baseMediaSource.IsStoppedEndStream; } }
        public bool IsStarting { get { return baseMediaSource != null && baseMediaSource.IsStarting; } }
        public bool IsStopping { get { return baseMediaSource != null && baseMediaSource.IsStopping; } }
        public bool IsFaulted { get { return baseMediaSource != null && baseMediaSource.IsFaulted; } }
        public bool IsEndOfStream { get { return baseMediaSource != null && baseMediaSource.IsEndOfStream; } }

        public bool CanStop
        {
            get { return canStop; }
            protected set
            {
                if (canStop != value)
                {
                    var old = canStop;
                    canStop = value;
                    OnCanStopChanged?.Invoke(this, new CanExecutePlayerOperationsChangedEventArgs(old, value));
                }
            }
        }

        public bool CanPause
        {
            get { return canPause; }
            protected set
            {
                if (canPause != value)
                {
                    var old = canPause;
                    canPause = value;
                    OnCanPauseChanged?.Invoke(this, new CanExecutePlayerOperationsChangedEventArgs(old, value));
                }
            }
        }

        public bool CanResume
        {
            get { return canResume; }
            protected set
            {
                if (canResume != value)
                {
                    var old = canResume;
                    canResume = value;
                    OnCanResumeChanged?.Invoke(this, new CanExecutePlayerOperationsChangedEventArgs(old, value));
                }
            }
        }

        #endregion

        #region Operations

        public virtual void Pause()
        {
            baseMediaSource?.Pause();
        }

        public virtual void Resume()
        {
            baseMediaSource?.Play();
        }

        public virtual void Stop()
        {
            baseMediaSource?.Stop();
        }

        public virtual void WaitForStop()
        {
            baseMediaSource?.WaitForStop();
        }

        public virtual bool IsSourceStreamEnabled(Guid streamUid)
        {
            if (streamUid == SourceStreamUid)
                return true;
            return baseMediaSource != null && baseMediaSource.IsMediaSourceEnabled(streamUid);
        }

        public virtual void EnableSourceStream(Guid streamUid)
        {
            baseMediaSource?.EnableMediaSource(streamUid);
        }

        public virtual void DisableSourceStream(Guid streamUid)
        {
            baseMediaSource?.DisableMediaSource(streamUid);
        }

        public virtual void AddVideoStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            CheckAdditionalStream(stream);
            baseMediaSource.AddVideoMediaSource(stream.Uid, CreateMediaSourceParameters(stream), presenterParameters);
            lock (locker) additionalVideoStreams.Add(stream.Uid);
        }

        public virtual void AddAnalyticsStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            CheckAdditionalStream(stream);
            baseMediaSource.AddMetadataMediaSource(stream.Uid, CreateMediaSourceParameters(stream), presenterParameters);
            lock (locker) additionalAnalyticsStreams.Add(stream.Uid);
        }

        public virtual void AddAudioStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            throw new NotSupportedException("Audio streams are not supported by this player.");
        }

        public virtual void RemoveStream(Guid streamUid)
        {
            DisableSourceStream(streamUid);
            lock (locker)
            {
                additionalVideoStreams.Remove(streamUid);
                additionalAnalyticsStreams.Remove(streamUid);
                additionalAudioStreams.Remove(streamUid);
                additionalStreamsStatus.Remove(streamUid);
                additionalStreamsSync.Remove(streamUid);
            }
        }

        public virtual MediaSourceStatus GetAdditionalStreamStatus(Guid streamUid)
        {
            lock (locker)
                return additionalStreamsStatus.TryGetValue(streamUid, out var status) ? status : default(MediaSourceStatus);
        }

        public virtual bool IsAdditionalStreamOutOfSync(Guid streamUid)
        {
            lock (locker)
                return additionalStreamsSync.TryGetValue(streamUid, out var sync) && sync.IsOutOfSync;
        }

        public virtual TimeSpan GetAdditionalStreamOutOfSyncAvg(Guid streamUid)
        {
            lock (locker)
                return additionalStreamsSync.TryGetValue(streamUid, out var sync) ? sync.OutOfSyncAvg : TimeSpan.Zero;
        }

        private void CheckAdditionalStream(IStream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream", "Stream parameter cannot be null.");
            if (baseMediaSource == null)
                throw new InvalidOperationException("Cannot add stream on a not initialized player.");
            if (stream.Uid == SourceStreamUid || AdditionalVideoStreams.Concat(AdditionalAnalyticsStreams).Contains(stream.Uid))
                throw new ArgumentException(string.Format("Stream {0} ({1}) already present on this player.", stream.DisplayName, stream.Uid), "stream");
        }

        /// <summary>
        /// Brings the "can execute" flags in step with the media source's status.
        /// </summary>
        protected virtual void RefreshOnCanExecutePlayerOperations()
        {
            if (baseMediaSource == null)
            {
                CanStop = false;
                CanPause = false;
                CanResume = false;
                return;
            }

            CanStop = !baseMediaSource.IsStopped && !baseMediaSource.IsStopping;
            CanPause = baseMediaSource.IsPauseSupported && baseMediaSource.IsPlaying;
            CanResume = baseMediaSource.IsPaused;
        }

        #endregion

        #region Events

        public event EventHandler OnStart;
        public event EventHandler OnPause;
        public event EventHandler OnStop;
        public event OnErrorEventHandler OnError;
        public event OnStatisticsUpdatedEventHandler OnStatisticsUpdated;
        public event OnStatusChangedEventHandler OnStatusChanged;
        public event OnAdditionalMediaSourceStatusChangedEventHandler OnAdditionalStreamStatusChanged;
        public event OnAdditionalMediaSourceOutOfSyncEventHandler OnAdditionalStreamOutOfSync;
        public event OnMediaStreamInfoChangedEventHandler OnMediaStreamInfoChanged;
        public event OnCanExecutePlayerOperationsChangedEventHanlder OnCanStopChanged;
        public event OnCanExecutePlayerOperationsChangedEventHanlder OnCanPauseChanged;
        public event OnCanExecutePlayerOperationsChangedEventHanlder OnCanResumeChanged;

        public event OnNewVideoFrameBufferEventHandler OnNewVideoFrameBuffer;
        public event OnNewHwVideoFrameEventHandler OnNewHwVideoFrame;
        public event OnVideoFrameCorruptedOrNotFoundEventHandler OnVideoFrameCorruptedOrNotFound;

        public event OnPlaybackCriticalPerformancesEventHandler OnPlaybackCriticalPerformances;
        public event OnPlaybackPausedForCriticalPerformancesEventHandler OnPlaybackPausedForCriticalPerformances;
        public event EventHandler OnPlaybackResumedForCriticalPerformances;

        public event OnFirstMediaBufferDownloadedEventHandler OnFirstMediaBufferDownloaded;
        public event OnDownloadStatisticsUpdatedEventHandler OnDownloadStatisticsUpdated;
        public event OnErrorEventHandler OnDownloadError;
        public event OnDownloadCriticalPerformancesEventHandler OnDownloadCriticalPerformances;
        public event OnDownloadPausedForCriticalPerformancesEventHandler OnDownloadPausedForCriticalPerformances;
        public event EventHandler OnDownloadResumedForCriticalPerformances;

        protected virtual void FireOnStart()
        {
            OnStart?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void FireOnStop()
        {
            OnStop?.Invoke(this, EventArgs.Empty);
        }

        private void Subscribe(IBaseMediaSource source)
        {
            source.OnStart += BaseMediaSource_OnStart;
            source.OnPause += BaseMediaSource_OnPause;
            source.OnStop += BaseMediaSource_OnStop;
            source.OnError += BaseMediaSource_OnError;
            source.OnDownloadError += BaseMediaSource_OnDownloadError;
            source.OnStatusChanged += BaseMediaSource_OnStatusChanged;
            source.OnAdditionalMediaSourceStatusChanged += BaseMediaSource_OnAdditionalMediaSourceStatusChanged;
            source.OnAdditionalMediaSourceOutOfSync += BaseMediaSource_OnAdditionalMediaSourceOutOfSync;
            source.OnNewVideoFrameBuffer += BaseMediaSource_OnNewVideoFrameBuffer;
            source.OnNewHwVideoFrame += BaseMediaSource_OnNewHwVideoFrame;
            source.OnVideoFrameCorruptedOrNotFound += BaseMediaSource_OnVideoFrameCorruptedOrNotFound;
            source.OnFirstMediaBufferDownloaded += BaseMediaSource_OnFirstMediaBufferDownloaded;
            source.OnStatisticsUpdated += BaseMediaSource_OnStatisticsUpdated;
            source.OnDownloadStatisticsUpdated += BaseMediaSource_OnDownloadStatisticsUpdated;
            source.OnMediaStreamInfoChanged += BaseMediaSource_OnMediaStreamInfoChanged;
            source.OnPlaybackCriticalPerformances += BaseMediaSource_OnPlaybackCriticalPerformances;
            source.OnPlaybackPausedForCriticalPerformances += BaseMediaSource_OnPlaybackPausedForCriticalPerformances;
            source.OnPlaybackResumedForCriticalPerformances += BaseMediaSource_OnPlaybackResumedForCriticalPerformances;
            source.OnDownloadCriticalPerformances += BaseMediaSource_OnDownloadCriticalPerformances;
            source.OnDownloadPausedForCriticalPerformances += BaseMediaSource_OnDownloadPausedForCriticalPerformances;
            source.OnDownloadResumedForCriticalPerformances += BaseMediaSource_OnDownloadResumedForCriticalPerformances;
        }

        private void Unsubscribe(IBaseMediaSource source)
        {
            source.OnStart -= BaseMediaSource_OnStart;
            source.OnPause -= BaseMediaSource_OnPause;
            source.OnStop -= BaseMediaSource_OnStop;
            source.OnError -= BaseMediaSource_OnError;
            source.OnDownloadError -= BaseMediaSource_OnDownloadError;
            source.OnStatusChanged -= BaseMediaSource_OnStatusChanged;
            source.OnAdditionalMediaSourceStatusChanged -= BaseMediaSource_OnAdditionalMediaSourceStatusChanged;
            source.OnAdditionalMediaSourceOutOfSync -= BaseMediaSource_OnAdditionalMediaSourceOutOfSync;
            source.OnNewVideoFrameBuffer -= BaseMediaSource_OnNewVideoFrameBuffer;
            source.OnNewHwVideoFrame -= BaseMediaSource_OnNewHwVideoFrame;
            source.OnVideoFrameCorruptedOrNotFound -= BaseMediaSource_OnVideoFrameCorruptedOrNotFound;
            source.OnFirstMediaBufferDownloaded -= BaseMediaSource_OnFirstMediaBufferDownloaded;
            source.OnStatisticsUpdated -= BaseMediaSource_OnStatisticsUpdated;
            source.OnDownloadStatisticsUpdated -= BaseMediaSource_OnDownloadStatisticsUpdated;
            source.OnMediaStreamInfoChanged -= BaseMediaSource_OnMediaStreamInfoChanged;
            source.OnPlaybackCriticalPerformances -= BaseMediaSource_OnPlaybackCriticalPerformances;
            source.OnPlaybackPausedForCriticalPerformances -= BaseMediaSource_OnPlaybackPausedForCriticalPerformances;
            source.OnPlaybackResumedForCriticalPerformances -= BaseMediaSource_OnPlaybackResumedForCriticalPerformances;
            source.OnDownloadCriticalPerformances -= BaseMediaSource_OnDownloadCriticalPerformances;
            source.OnDownloadPausedForCriticalPerformances -= BaseMediaSource_OnDownloadPausedForCriticalPerformances;
            source.OnDownloadResumedForCriticalPerformances -= BaseMediaSource_OnDownloadResumedForCriticalPerformances;
        }

        private void BaseMediaSource_OnStart(object sender, EventArgs e) { FireOnStart(); }
        private void BaseMediaSource_OnPause(object sender, EventArgs e) { OnPause?.Invoke(this, e); }
        private void BaseMediaSource_OnStop(object sender, EventArgs e) { FireOnStop(); }

        private void BaseMediaSource_OnError(object sender, MediaSourceErrorArgs e)
        {
            lastErrorUnlocalizedMessage = e.ErrorDescription ?? string.Empty;
            OnError?.Invoke(this, e);
        }

        private void BaseMediaSource_OnDownloadError(object sender, MediaSourceErrorArgs e)
        {
            lastErrorUnlocalizedMessage = e.ErrorDescription ?? string.Empty;
            OnDownloadError?.Invoke(this, e);
        }

        private void BaseMediaSource_OnStatusChanged(object sender, StatusArgs e)
        {
            RefreshOnCanExecutePlayerOperations();
            OnStatusChanged?.Invoke(this, e);
        }

        private void BaseMediaSource_OnAdditionalMediaSourceStatusChanged(object sender, AdditionalMediaSourceStatusArgs e)
        {
            lock (locker) additionalStreamsStatus[e.MediaSourceUid] = e.NewStatus;
            OnAdditionalStreamStatusChanged?.Invoke(this, e);
        }

        private void BaseMediaSource_OnAdditionalMediaSourceOutOfSync(object sender, AdditionalMediaSourceOutOfSyncArgs e)
        {
            lock (locker) additionalStreamsSync[e.MediaSourceUid] = e;
            OnAdditionalStreamOutOfSync?.Invoke(this, e);
        }

        private void BaseMediaSource_OnNewVideoFrameBuffer(object sender, VideoFrameBufferArgs e) { OnNewVideoFrameBuffer?.Invoke(this, e); }
        private void BaseMediaSource_OnNewHwVideoFrame(object sender, HwVideoFrameArgs e) { OnNewHwVideoFrame?.Invoke(this, e); }
        private void BaseMediaSource_OnVideoFrameCorruptedOrNotFound(object sender, VideoFrameCorruptedOrNotFoundArgs e) { OnVideoFrameCorruptedOrNotFound?.Invoke(this, e); }
        private void BaseMediaSource_OnFirstMediaBufferDownloaded(object sender, FirstMediaBufferDownloadedArgs e) { OnFirstMediaBufferDownloaded?.Invoke(this, e); }
        private void BaseMediaSource_OnStatisticsUpdated(object sender, StatisticsArgs e) { OnStatisticsUpdated?.Invoke(this, e); }
        private void BaseMediaSource_OnDownloadStatisticsUpdated(object sender, DownloadStatisticsArgs e) { OnDownloadStatisticsUpdated?.Invoke(this, e); }
        private void BaseMediaSource_OnMediaStreamInfoChanged(object sender, MediaStreamInfoArgs e) { OnMediaStreamInfoChanged?.Invoke(this, e); }
        private void BaseMediaSource_OnPlaybackCriticalPerformances(object sender, PlaybackCriticalPerformancesArgs e) { OnPlaybackCriticalPerformances?.Invoke(this, e); }
        private void BaseMediaSource_OnPlaybackPausedForCriticalPerformances(object sender, PlaybackPausedForCriticalPerformancesArgs e) { OnPlaybackPausedForCriticalPerformances?.Invoke(this, e); }
        private void BaseMediaSource_OnPlaybackResumedForCriticalPerformances(object sender, EventArgs e) { OnPlaybackResumedForCriticalPerformances?.Invoke(this, e); }
        private void BaseMediaSource_OnDownloadCriticalPerformances(object sender, DownloadCriticalPerformancesArgs e) { OnDownloadCriticalPerformances?.Invoke(this, e); }
        private void BaseMediaSource_OnDownloadPausedForCriticalPerformances(object sender, DownloadPausedForCriticalPerformancesArgs e) { OnDownloadPausedForCriticalPerformances?.Invoke(this, e); }
        private void BaseMediaSource_OnDownloadResumedForCriticalPerformances(object sender, EventArgs e) { OnDownloadResumedForCriticalPerformances?.Invoke(this, e); }

        #endregion

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing && baseMediaSource != null)
            {
                Unsubscribe(baseMediaSource);
                resolver.Release(baseMediaSource);
            }

            baseMediaSource = null;
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
