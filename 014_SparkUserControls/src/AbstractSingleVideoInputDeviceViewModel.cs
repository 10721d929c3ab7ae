using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Spark.Client.Sdk;
using Spark.Client.Sdk.ControlKeyboards;
using Spark.Client.Sdk.Players;
using Spark.DAL;
using Spark.Interop.MediaData;
using Spark.Localization;
using Spark.Media;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.MVVM.Behaviour;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.UserControls
{
    /// <summary>
    /// Base of the tiles that show one video input of a device: the streams of the input the user can choose
    /// from, the player of the selected stream with its events, statuses and errors, the analytics streams and
    /// the reactions to the input and its streams appearing, changing or expiring on the server.
    /// </summary>
    public abstract partial class AbstractSingleVideoInputDeviceViewModel : AbstractDeviceViewModel, IStreamStatistics
    {
        protected readonly IRenderingPerfomanceMonitor renderingPerformanceMonitor;
        protected readonly IBlinkingService blinkingService;

        /// <summary>The stream the initialize parameters ask for; the first one when empty.</summary>
        protected Guid streamUidToSelect;

        /// <summary>The recorded streams of this video input whose recording status makes <see cref="IsInRecording"/>.</summary>
        private readonly Dictionary<Guid, IRecordedStream> recordedStreamsForIsInRecordingEvaluation = new Dictionary<Guid, IRecordedStream>();

        protected AbstractSingleVideoInputDeviceViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IConventionsHandler conventions,
            IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            IViewModelResolver viewModelResolver,
            IBlinkingService blinkingService,
            IClientSdkFactory clientSdkFactory,
            IControlKeyboardManager controlKeyboardManager,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, conventions, viewModelResolver, clientSdkFactory, controlKeyboardManager, commonSettingsFactory)
        {
            this.renderingPerformanceMonitor = renderingPerformanceMonitor;
            this.blinkingService = blinkingService;
            this.streamUidToSelect = Guid.Empty;

            SetInitialPropertyValue(() => VideoInput, () => null);
            SetInitialPropertyValue(() => Streams, new ObservableCollection<StreamViewModel>());
            SetInitialPropertyValue(() => AvailableStreams, new ObservableCollection<StreamViewModel>());
            SetInitialPropertyValue(() => AnalyticsStreams, new ObservableCollection<StreamViewModel>());
            SetInitialPropertyValue(() => AvailableAnalyticsStreams, new ObservableCollection<StreamViewModel>());
            SetInitialPropertyValue(() => SelectedStream, () => null);
            SetInitialPropertyValue(() => Player, () => null);
            SetInitialPropertyValue(() => AreStreamsEmpty, true);
            SetInitialPropertyValue(() => AreStreamsPrivilegesAcquired, false);
            SetInitialPropertyValue(() => AreAnalyticsInError, false);
            SetInitialPropertyValue(() => MediaSourceStatus, MediaSourceStatus.Uninitialized);
            SetInitialPropertyValue(() => ErrorMessage, string.Empty);
            SetInitialPropertyValue(() => IsInError, false);
            SetInitialPropertyValue(() => IsInCriticalError, false);
            SetInitialPropertyValue(() => CriticalErrorMessage, string.Empty);
            SetInitialPropertyValue(() => IsPlayerInError, false);
            SetInitialPropertyValue(() => PlayerErrorCode, 0u);
            SetInitialPropertyValue(() => PlayerErrorMessage, string.Empty);
            SetInitialPropertyValue(() => PlayerErrorUnlocalizedMessage, string.Empty);
            SetInitialPropertyValue(() => ZoomLevel, 1.0);
            SetInitialPropertyValue(() => UseHardwareRendering, this.commonSettings != null && this.commonSettings.UseHardwareRendering);
            SetInitialPropertyValue(() => TimeZoneInfo, TimeZoneInfo.Local);
            SetInitialPropertyValue(() => IsVideoInputExpired, false);
            SetInitialPropertyValue(() => AreToolbarsInFullMode, true);
            SetInitialPropertyValue(() => UtcFrameTime, DateTime.MinValue);
            SetInitialPropertyValue(() => FullFrame, () => null);
            SetInitialPropertyValue(() => ArePlaybackPerformancesCritical, false);
            SetInitialPropertyValue(() => IsInRecording, false);
            SetInitialPropertyValue(() => LastLiveStreamUid, Guid.Empty);

            Streams.CollectionChanged += Streams_CollectionChanged;

            GetPropertyMetadata(() => VideoInput).OnChanged(pvc => CascadeNotificationVideoInput(pvc.OldValue));
            GetPropertyMetadata(() => SelectedStream).OnChanged(pvc => CascadeNotificationSelectedStreamChanged(pvc.OldValue, pvc.NewValue));
            GetPropertyMetadata(() => Player).OnChanged(pvc => CascadeNotificationPlayer(pvc.OldValue));
            GetPropertyMetadata(() => AreStreamsEmpty).OnChanged(pvc => CascadeNotificationAreStreamsEmpty(pvc.OldValue));
            GetPropertyMetadata(() => AreStreamsPrivilegesAcquired).OnChanged(pvc => CascadeNotificationAreStreamsPrivilegesAcquired());
            GetPropertyMetadata(() => UtcFrameTime).OnChanged(pvc => CascadeNotificationFrameTime(pvc.OldValue));
            GetPropertyMetadata(() => IsInRecording).OnChanged(pvc => CascadeNotificationIsInRecording());
            GetPropertyMetadata(() => ArePlaybackPerformancesCritical).OnChanged(pvc => CascadeNotificationPlaybackPerformancesCritical(pvc.OldValue));
            GetPropertyMetadata(() => MediaSourceStatus)
                .AddCascadeChangeNotifications(() => IsPlaying)
                .AddCascadeChangeNotifications(() => IsPaused)
                .AddCascadeChangeNotifications(() => IsStopped)
                .AddCascadeChangeNotifications(() => CanStop);
            GetPropertyMetadata(() => SelectedStream).OnChanged(pvc => OnCurrentStreamChanged(pvc.OldValue, pvc.NewValue));
            GetPropertyMetadata(() => Player).OnChanged(pvc => OnPlayerChanged(pvc.OldValue, pvc.NewValue));

            if (this.clientSdk != null)
            {
                this.clientSdk.OnResourceAppear += Client_OnResourceAppear;
                this.clientSdk.OnResourceExpire += Client_OnResourceExpire;
            }

            if (this.broker != null)
            {
                this.broker.Subscribe<UseHardwareRenderingChanged>(this, InvocationModel.Safe, (s, m) => UseHardwareRendering = m.UseHardwareRendering);
                this.broker.Subscribe<OpenRendering>(this, InvocationModel.Safe, (s, m) => OnOpenRendering());
                this.broker.Subscribe<CloseRendering>(this, InvocationModel.Safe, (s, m) => OnCloseRendering());
                SubscribeExportProcessMessages();
            }
        }

        #region properties

        public IVideoInput VideoInput
        {
            get { return GetPropertyValue(() => VideoInput); }
            protected set { SetPropertyValue(() => VideoInput, value); }
        }

        /// <summary>The streams the user can choose from (those with privileges).</summary>
        public ObservableCollection<StreamViewModel> Streams
        {
            get { return GetPropertyValue(() => Streams); }
        }

        /// <summary>All the streams of the video input.</summary>
        public ObservableCollection<StreamViewModel> AvailableStreams
        {
            get { return GetPropertyValue(() => AvailableStreams); }
        }

        public ObservableCollection<StreamViewModel> AnalyticsStreams
        {
            get { return GetPropertyValue(() => AnalyticsStreams); }
        }

        public ObservableCollection<StreamViewModel> AvailableAnalyticsStreams
        {
            get { return GetPropertyValue(() => AvailableAnalyticsStreams); }
        }

        public StreamViewModel SelectedStream
        {
            get { return GetPropertyValue(() => SelectedStream); }
            set { SetPropertyValue(() => SelectedStream, value); }
        }

        public IFrameBufferPlayer Player
        {
            get { return GetPropertyValue(() => Player); }
            protected set { SetPropertyValue(() => Player, value); }
        }

        public bool AreStreamsEmpty
        {
            get { return GetPropertyValue(() => AreStreamsEmpty); }
            protected set { SetPropertyValue(() => AreStreamsEmpty, value); }
        }

        public bool AreStreamsPrivilegesAcquired
        {
            get { return GetPropertyValue(() => AreStreamsPrivilegesAcquired); }
            protected set { SetPropertyValue(() => AreStreamsPrivilegesAcquired, value); }
        }

        public bool AreAnalyticsInError
        {
            get { return GetPropertyValue(() => AreAnalyticsInError); }
            protected set { SetPropertyValue(() => AreAnalyticsInError, value); }
        }

        public MediaSourceStatus MediaSourceStatus
        {
            get { return GetPropertyValue(() => MediaSourceStatus); }
            protected set { SetPropertyValue(() => MediaSourceStatus, value); }
        }

        public bool IsPlaying
        {
            get { return Player != null && Player.IsPlaying; }
        }

        public bool IsPaused
        {
            get { return Player != null && Player.IsPaused; }
        }

        public bool IsPausing
        {
            get { return Player != null && Player.IsPausing; }
        }

        public bool IsStopped
        {
            get { return Player == null || Player.IsStopped; }
        }

        public virtual bool CanStop
        {
            get { return !this.disposed && Player != null && Player.CanStop; }
        }

        public string ErrorMessage
        {
            get { return GetPropertyValue(() => ErrorMessage); }
            protected set { SetPropertyValue(() => ErrorMessage, value); }
        }

        public bool IsInError
        {
            get { return GetPropertyValue(() => IsInError); }
            protected set { SetPropertyValue(() => IsInError, value); }
        }

        public bool IsInCriticalError
        {
            get { return GetPropertyValue(() => IsInCriticalError); }
            protected set { SetPropertyValue(() => IsInCriticalError, value); }
        }

        public string CriticalErrorMessage
        {
            get { return GetPropertyValue(() => CriticalErrorMessage); }
            protected set { SetPropertyValue(() => CriticalErrorMessage, value); }
        }

        public bool IsPlayerInError
        {
            get { return GetPropertyValue(() => IsPlayerInError); }
            protected set { SetPropertyValue(() => IsPlayerInError, value); }
        }

        public uint PlayerErrorCode
        {
            get { return GetPropertyValue(() => PlayerErrorCode); }
            protected set { SetPropertyValue(() => PlayerErrorCode, value); }
        }

        public string PlayerErrorMessage
        {
            get { return GetPropertyValue(() => PlayerErrorMessage); }
            protected set { SetPropertyValue(() => PlayerErrorMessage, value); }
        }

        public string PlayerErrorUnlocalizedMessage
        {
            get { return GetPropertyValue(() => PlayerErrorUnlocalizedMessage); }
            protected set { SetPropertyValue(() => PlayerErrorUnlocalizedMessage, value); }
        }

        public double ZoomLevel
        {
            get { return GetPropertyValue(() => ZoomLevel); }
            set { SetPropertyValue(() => ZoomLevel, value); }
        }

        public bool UseHardwareRendering
        {
            get { return GetPropertyValue(() => UseHardwareRendering); }
            set { SetPropertyValue(() => UseHardwareRendering, value); }
        }

        /// <summary>The time zone the device's times are shown in.</summary>
        public TimeZoneInfo TimeZoneInfo
        {
            get { return GetPropertyValue(() => TimeZoneInfo); }
            protected set { SetPropertyValue(() => TimeZoneInfo, value); }
        }

        public bool IsVideoInputExpired
        {
            get { return GetPropertyValue(() => IsVideoInputExpired); }
            protected set { SetPropertyValue(() => IsVideoInputExpired, value); }
        }

        public bool AreToolbarsInFullMode
        {
            get { return GetPropertyValue(() => AreToolbarsInFullMode); }
            set { SetPropertyValue(() => AreToolbarsInFullMode, value); }
        }

        /// <summary>UTC time of the last frame the player delivered.</summary>
        public DateTime UtcFrameTime
        {
            get { return GetPropertyValue(() => UtcFrameTime); }
            protected set { SetPropertyValue(() => UtcFrameTime, value); }
        }

        /// <summary>The image of the tile (software bitmap or hardware surface).</summary>
        public ImageSource FullFrame
        {
            get { return GetPropertyValue(() => FullFrame); }
            set { SetPropertyValue(() => FullFrame, value); }
        }

        /// <summary>A snapshot saves or prints the frame the tile shows.</summary>
        protected override ImageSource SnapshotFrame
        {
            get { return FullFrame; }
        }

        public bool ArePlaybackPerformancesCritical
        {
            get { return GetPropertyValue(() => ArePlaybackPerformancesCritical); }
            protected set { SetPropertyValue(() => ArePlaybackPerformancesCritical, value); }
        }

        /// <summary>Whether the selected stream is being recorded.</summary>
        public bool IsInRecording
        {
            get { return GetPropertyValue(() => IsInRecording); }
            protected set { SetPropertyValue(() => IsInRecording, value); }
        }

        /// <summary>The live stream shown last, kept when the tile switches to playback.</summary>
        public Guid LastLiveStreamUid
        {
            get { return GetPropertyValue(() => LastLiveStreamUid); }
            set { SetPropertyValue(() => LastLiveStreamUid, value); }
        }

        public virtual bool CanRecordingControls
        {
            get { return false; }
        }

        #endregion

        #region initialization

        public virtual void Initialize(SingleVideoInputDeviceViewModelInitializeParameters parameters)
        {
            base.Initialize(parameters);

            this.streamUidToSelect = parameters.StreamUid;
            Title = parameters.VideoInput != null ? parameters.VideoInput.DisplayName : DeviceName;
            ContentId = Guid.NewGuid().ToString();
            VideoInput = parameters.VideoInput;
        }

        #endregion

        #region player

        public virtual void Stop()
        {
            if (CanStop)
            {
                Player.Stop();
            }
        }

        public virtual void WaitForStop()
        {
            if (Player != null)
            {
                Player.WaitForStop();
            }
        }

        public virtual void ResetPlayerError()
        {
            IsPlayerInError = false;
            PlayerErrorCode = 0;
            PlayerErrorMessage = string.Empty;
            PlayerErrorUnlocalizedMessage = string.Empty;
            EvaluateErrors();
        }

        /// <summary>Whether a frame of the given time may be shown now.</summary>
        public virtual bool CanRenderFrame(DateTime utcFrameTime)
        {
            return !this.disposed && Player != null && !Player.IsStopping && !Player.IsStopped;
        }

        public virtual void RecordingControls()
        {
        }

        public virtual void TouchEvent(TouchEventBehaviourArgs args)
        {
        }

        protected abstract IFrameBufferPlayer CreatePlayer(IStream stream);

        protected abstract void ReleasePlayer(IFrameBufferPlayer player);

        protected virtual void AttachPlayerEventHandlers(IFrameBufferPlayer player)
        {
            player.OnStart += Player_OnStart;
            player.OnStop += Player_OnStop;
            player.OnStatusChanged += Player_OnStatusChanged;
            player.OnError += Player_OnError;
            player.OnNewVideoFrameBuffer += Player_OnNewVideoFrameBuffer;
            player.OnStatisticsUpdated += Player_OnStatisticsUpdated;
        }

        protected virtual void DetachPlayerEventHandlers(IFrameBufferPlayer player)
        {
            player.OnStart -= Player_OnStart;
            player.OnStop -= Player_OnStop;
            player.OnStatusChanged -= Player_OnStatusChanged;
            player.OnError -= Player_OnError;
            player.OnNewVideoFrameBuffer -= Player_OnNewVideoFrameBuffer;
            player.OnStatisticsUpdated -= Player_OnStatisticsUpdated;
        }

        protected virtual void Player_OnStart(object sender, EventArgs e)
        {
            this.dispatcher.SafeAccessAsync(DispatcherPriority.Render, () =>
            {
                IsPlayerInError = false;
                PlayerErrorCode = 0;
                PlayerErrorMessage = string.Empty;
                PlayerErrorUnlocalizedMessage = string.Empty;
                EvaluateErrors();
            }, () => !this.disposed);
        }

        protected virtual void Player_OnStop(object sender, EventArgs e)
        {
            this.dispatcher.SafeAccessAsync(DispatcherPriority.Render, () => EvaluateErrors(), () => !this.disposed);
        }

        protected virtual void Player_OnStatusChanged(object sender, StatusArgs e)
        {
            this.dispatcher.SafeAccessAsync(DispatcherPriority.Render, () =>
            {
                MediaSourceStatus = e.NewStatus;
                EvaluateErrors();
            }, () => !this.disposed);
        }

        protected virtual void Player_OnError(object sender, MediaSourceErrorArgs e)
        {
            this.dispatcher.SafeAccessAsync(DispatcherPriority.Render, () =>
            {
                IsPlayerInError = true;
                PlayerErrorCode = e.ErrorCode;
                PlayerErrorUnlocalizedMessage = e.ErrorDescription;
                PlayerErrorMessage = string.IsNullOrEmpty(e.ErrorDescription) ? Strings.Unknown : e.ErrorDescription;
                EvaluateErrors();
            }, () => !this.disposed);
        }

        /// <summary>Writes the frame into <see cref="FullFrame"/> (the image the tile views show) on the dispatcher.</summary>
        protected virtual void Player_OnNewVideoFrameBuffer(object sender, VideoFrameBufferArgs e)
        {
            var buffer = e.Buffer;
            if (buffer == null)
            {
                return;
            }
            Interlocked.Increment(ref this.framesSinceLastStatistics);
            var utcFrameTime = buffer.UtcFrameTime;
            this.dispatcher.SafeAccessAsync(DispatcherPriority.Render, () =>
            {
                UtcFrameTime = utcFrameTime;
                if (!CanRenderFrame(utcFrameTime))
                {
                    return;
                }
                var rect = new Int32Rect(0, 0, (int)buffer.Width, (int)buffer.Height);
                var fullFrame = FullFrame as WriteableBitmap;
                if (fullFrame == null || fullFrame.PixelWidth != rect.Width || fullFrame.PixelHeight != rect.Height || fullFrame.Format != buffer.PixelFormat)
                {
                    fullFrame = new WriteableBitmap(rect.Width, rect.Height, 96, 96, buffer.PixelFormat, null);
                    FullFrame = fullFrame;
                    FrameSize = new Size(rect.Width, rect.Height);
                }
                using (var md = buffer.LockRead(500))
                {
                    if (md != null)
                    {
                        fullFrame.WritePixels(rect, md.Value.Scan0Ptr, (int)buffer.Size, (int)buffer.Stride);
                    }
                }
            }, () => !this.disposed);
        }

        protected virtual void CascadeNotificationPlayer(IFrameBufferPlayer oldValue)
        {
            if (oldValue != null)
            {
                DetachPlayerEventHandlers(oldValue);
            }
            if (Player != null)
            {
                AttachPlayerEventHandlers(Player);
                MediaSourceStatus = Player.Status;
            }
            else
            {
                MediaSourceStatus = MediaSourceStatus.Uninitialized;
            }
            OnPropertyChanged(() => IsPlaying);
            OnPropertyChanged(() => IsPaused);
            OnPropertyChanged(() => IsStopped);
            OnPropertyChanged(() => CanStop);
            EvaluateErrors();
        }

        protected virtual void CascadeNotificationFrameTime(DateTime oldValue)
        {
        }

        protected virtual void CascadeNotificationPlaybackPerformancesCritical(bool oldValue)
        {
        }

        protected abstract void ResetPlaybackCriticalPerformances();

        #endregion

        #region streams

        /// <summary>Fills the streams of the video input, keeps those the user may see and selects one.</summary>
        protected void FillAvailableStreamsList()
        {
            FillAvailableStreamsListCore();
            SynchronizeStreamsWithAvailableStreams();
            SelectStream(this.streamUidToSelect);
        }

        protected void FillAvailableAnalyticsStreamsList()
        {
            FillAvailableAnalyticsStreamsListCore();
            SynchronizeAnalyticsStreamsWithAvailableAnalyticsStreams();
            EvaluateAreAnalyticsInError();
        }

        protected abstract void FillAvailableStreamsListCore();

        protected abstract void SynchronizeStreamsWithAvailableStreams();

        protected abstract void FillAvailableAnalyticsStreamsListCore();

        protected abstract void SynchronizeAnalyticsStreamsWithAvailableAnalyticsStreams();

        protected abstract void EvaluateAreAnalyticsInError();

        protected virtual void ClearAvailableStreamsList()
        {
            AvailableStreams.ToList().ForEach(vm => vm.Dispose());
            AvailableStreams.Clear();
            Streams.Clear();
        }

        protected virtual void ClearAvailableAnalyticsStreamsList()
        {
            AvailableAnalyticsStreams.ToList().ForEach(vm => vm.Dispose());
            AvailableAnalyticsStreams.Clear();
            AnalyticsStreams.Clear();
        }

        /// <summary>Selects the stream of the given uid among <see cref="Streams"/>, the first one when empty.</summary>
        protected virtual void SelectStream(Guid streamUid)
        {
            SelectedStream = streamUid != Guid.Empty
                ? Streams.FirstOrDefault(vm => vm.Uid == streamUid) ?? Streams.FirstOrDefault()
                : Streams.FirstOrDefault();
        }

        protected virtual void Streams_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AreStreamsEmpty = Streams.Count == 0;
        }

        /// <summary>The selected stream changed: the tile plays the new one.</summary>
        protected virtual void CascadeNotificationSelectedStreamChanged(StreamViewModel oldValue, StreamViewModel newValue)
        {
            Initialize(newValue != null ? newValue.Stream : null, DeviceName, SelectedControlKeyboardUid);
        }

        /// <summary>
        /// Releases the player of the previous stream and creates the player of <paramref name="stream"/>, which the
        /// stream view models are then bound to.
        /// </summary>
        protected void Initialize(IStream stream, string deviceName, Guid selectedControlKeyboardUid)
        {
            DeviceName = deviceName;
            SelectedControlKeyboardUid = selectedControlKeyboardUid;

            var oldPlayer = Player;
            if (oldPlayer != null)
            {
                if (oldPlayer.CanStop)
                {
                    oldPlayer.Stop();
                }
                Player = null;
                ReleasePlayer(oldPlayer);
            }

            if (stream != null)
            {
                Player = CreatePlayer(stream);
                foreach (var vm in AvailableStreams.Concat(AvailableAnalyticsStreams))
                {
                    vm.Initialize(vm.Stream, Player);
                }
            }

            IsInRecording = false;
            EvaluateIsInRecording();
        }

        protected virtual void CascadeNotificationAreStreamsEmpty(bool oldValue)
        {
            EvaluateErrors();
        }

        protected virtual void CascadeNotificationAreStreamsPrivilegesAcquired()
        {
            EvaluateErrors();
        }

        protected virtual void CascadeNotificationIsInRecording()
        {
        }

        /// <summary>The tile is in recording when one of the recorded streams of its video input records.</summary>
        protected virtual void EvaluateIsInRecording()
        {
            lock (this.recordedStreamsForIsInRecordingEvaluation)
            {
                IsInRecording = this.recordedStreamsForIsInRecordingEvaluation.Values.Any(rs => rs.IsRecording);
            }
        }

        /// <summary>Whether <paramref name="recordedStream"/> records a video stream of this tile's video input.</summary>
        protected bool IsOneOfMyRecordedStreamsForIsInRecordingEvaluation(IRecordedStream recordedStream)
        {
            return recordedStream != null && VideoInput != null &&
                   recordedStream.SourceVideoStreams.Any(vs => vs != null && vs.ParentVideoInput != null && vs.ParentVideoInput.Uid == VideoInput.Uid);
        }

        protected bool AddRecordedStreamForIsInRecordingEvaluation(IRecordedStream recordedStream)
        {
            lock (this.recordedStreamsForIsInRecordingEvaluation)
            {
                if (recordedStream == null || this.recordedStreamsForIsInRecordingEvaluation.ContainsKey(recordedStream.Uid))
                {
                    return false;
                }
                this.recordedStreamsForIsInRecordingEvaluation.Add(recordedStream.Uid, recordedStream);
            }
            recordedStream.OnRecordingStatusChanged += RecordedStream_OnRecordingStatusChanged;
            return true;
        }

        protected bool RemoveRecordedStreamForIsInRecordingEvaluation(Guid recordedStreamUid)
        {
            IRecordedStream recordedStream;
            lock (this.recordedStreamsForIsInRecordingEvaluation)
            {
                if (!this.recordedStreamsForIsInRecordingEvaluation.TryGetValue(recordedStreamUid, out recordedStream))
                {
                    return false;
                }
                this.recordedStreamsForIsInRecordingEvaluation.Remove(recordedStreamUid);
            }
            recordedStream.OnRecordingStatusChanged -= RecordedStream_OnRecordingStatusChanged;
            return true;
        }

        private void RecordedStream_OnRecordingStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(() => EvaluateIsInRecording(), () => !this.disposed);
        }

        /// <summary>
        /// A stream stopped being connected: the analytics configurations and frames it sent are dropped, by binding
        /// its view models to no player until it comes back.
        /// </summary>
        protected void ClearConfigurationsAndFramesFromStreamUid(Guid streamUid)
        {
            foreach (var vm in AvailableAnalyticsStreams.Where(vm => vm.Uid == streamUid).ToList())
            {
                vm.Initialize(vm.Stream, null);
            }
        }

        #endregion

        #region video input and resources

        protected virtual void CascadeNotificationVideoInput(IVideoInput oldValue)
        {
            if (oldValue != null)
            {
                DetachVideoInputEventHandlers(oldValue);
            }

            if (VideoInput != null)
            {
                AttachVideoInputEventHandlers(VideoInput);
                IsVideoInputExpired = false;
                if (Device == null)
                {
                    Device = VideoInput.ParentDevice;
                }
            }

            FillAvailableStreamsList();
            FillAvailableAnalyticsStreamsList();
        }

        protected virtual void AttachVideoInputEventHandlers(IVideoInput videoInput)
        {
            videoInput.OnResourceAppear += VideoInput_OnResourceAppear;
            videoInput.OnResourceExpire += VideoInput_OnResourceExpire;
            foreach (var videoStream in videoInput.VideoStreams)
            {
                videoStream.OnResourceChanged += VideoStream_OnResourceChanged;
                videoStream.OnLivePrivilegeChanged += VideoStream_OnLivePrivilegeChanged;
            }
        }

        protected virtual void DetachVideoInputEventHandlers(IVideoInput videoInput)
        {
            videoInput.OnResourceAppear -= VideoInput_OnResourceAppear;
            videoInput.OnResourceExpire -= VideoInput_OnResourceExpire;
            foreach (var videoStream in videoInput.VideoStreams)
            {
                videoStream.OnResourceChanged -= VideoStream_OnResourceChanged;
                videoStream.OnLivePrivilegeChanged -= VideoStream_OnLivePrivilegeChanged;
            }
        }

        /// <summary>A resource appeared on the server: the device of this tile comes back.</summary>
        protected virtual void Client_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            if (Device != null && e.Resource != null && e.Resource.Uid == Device.Uid)
            {
                this.dispatcher.SafeAccessAsync(() => { IsDeviceExpired = false; EvaluateErrors(); }, () => !this.disposed);
            }
        }

        /// <summary>A resource expired on the server: when it is the device of this tile the tile shows it.</summary>
        protected virtual void Client_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            if (Device != null && e.Resource != null && e.Resource.Uid == Device.Uid)
            {
                this.dispatcher.SafeAccessAsync(() => { IsDeviceExpired = true; EvaluateErrors(); }, () => !this.disposed);
            }
        }

        protected virtual void VideoInput_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(() =>
            {
                IsVideoInputExpired = false;
                FillAvailableStreamsList();
                FillAvailableAnalyticsStreamsList();
                EvaluateErrors();
            }, () => !this.disposed);
        }

        protected virtual void VideoInput_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(() => { IsVideoInputExpired = true; EvaluateErrors(); }, () => !this.disposed);
        }

        protected virtual void VideoStream_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(() => SynchronizeStreamsWithAvailableStreams(), () => !this.disposed);
        }

        protected virtual void VideoStream_OnLivePrivilegeChanged(object sender, PrivilegeChangedEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(() => SynchronizeStreamsWithAvailableStreams(), () => !this.disposed);
        }

        protected virtual void RecordedStream_OnResourceChanged(object sender, ResourceEventArgs e)
        {
        }

        #endregion

        #region errors

        /// <summary>Sums up in <see cref="ErrorMessage"/> why the tile cannot show video, most severe first.</summary>
        protected virtual void EvaluateErrors()
        {
            string message = null;
            var critical = false;

            if (IsDeviceExpired)
            {
                message = Strings.ResourceExpired;
                critical = true;
            }
            else if (IsVideoInputExpired)
            {
                message = Strings.CurrentVideoInputExpired;
                critical = true;
            }
            else if (AreStreamsEmpty)
            {
                message = Strings.NoMediaSourceEncoderDefined;
            }
            else if (!AreStreamsPrivilegesAcquired)
            {
                message = Strings.NotEnoughPrivileges;
            }
            else if (IsPlayerInError)
            {
                message = PlayerErrorMessage;
            }

            IsInCriticalError = critical;
            CriticalErrorMessage = critical ? message : string.Empty;
            IsInError = message != null;
            ErrorMessage = message ?? string.Empty;
        }

        #endregion

        #region notifications of the other parts of the client

        protected virtual void CascadeNotificationToolBarVisibleChanged(object sender, EventArgs e)
        {
        }

        protected virtual void OnOpenRendering()
        {
        }

        protected virtual void OnCloseRendering()
        {
        }

        /// <summary>Subscribes the messages of 001's export processes (in the .Export piece).</summary>
        partial void SubscribeExportProcessMessages();

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed && disposing)
            {
                if (this.clientSdk != null)
                {
                    this.clientSdk.OnResourceAppear -= Client_OnResourceAppear;
                    this.clientSdk.OnResourceExpire -= Client_OnResourceExpire;
                }

                Streams.CollectionChanged -= Streams_CollectionChanged;

                var player = Player;
                if (player != null)
                {
                    if (player.CanStop)
                    {
                        player.Stop();
                    }
                    Player = null;
                    ReleasePlayer(player);
                }

                if (VideoInput != null)
                {
                    DetachVideoInputEventHandlers(VideoInput);
                }

                ClearAvailableStreamsList();
                ClearAvailableAnalyticsStreamsList();

                lock (this.recordedStreamsForIsInRecordingEvaluation)
                {
                    foreach (var recordedStream in this.recordedStreamsForIsInRecordingEvaluation.Values)
                    {
                        recordedStream.OnRecordingStatusChanged -= RecordedStream_OnRecordingStatusChanged;
                    }
                    this.recordedStreamsForIsInRecordingEvaluation.Clear();
                }
            }
            base.Dispose(disposing);
        }
    }
}
