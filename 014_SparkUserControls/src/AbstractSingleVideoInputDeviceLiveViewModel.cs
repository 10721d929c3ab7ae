using System;
using System.Linq;
using System.Windows.Threading;
using Spark.Client.Sdk;
using Spark.Client.Sdk.ControlKeyboards;
using Spark.Client.Sdk.Players;
using Spark.DAL;
using Spark.Interop.MediaData;
using Spark.Media;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.UserControls
{
    /// <summary>
    /// The live tile: the live video streams of the input the user has the live privilege of, the live player
    /// created through the client SDK for the selected stream, and the analytics streams shown over it.
    /// </summary>
    public abstract class AbstractSingleVideoInputDeviceLiveViewModel : AbstractSingleVideoInputDeviceViewModel
    {
        protected readonly IBufferingMonitor bufferingMonitor;

        protected AbstractSingleVideoInputDeviceLiveViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IConventionsHandler conventions,
            IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            IViewModelResolver viewModelResolver,
            IBlinkingService blinkingService,
            IBufferingMonitor bufferingMonitor,
            IClientSdkFactory clientSdkFactory,
            IControlKeyboardManager controlKeyboardManager,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, conventions, renderingPerformanceMonitor, viewModelResolver, blinkingService, clientSdkFactory, controlKeyboardManager, commonSettingsFactory)
        {
            this.bufferingMonitor = bufferingMonitor;
        }

        #region play

        private ILivePlayer LivePlayer
        {
            get { return Player as ILivePlayer; }
        }

        public bool CanPlay
        {
            get { return !this.disposed && LivePlayer != null && LivePlayer.CanPlay; }
        }

        public void Play()
        {
            if (CanPlay)
            {
                LastLiveStreamUid = SelectedStream != null ? SelectedStream.Uid : Guid.Empty;
                LivePlayer.Play();
            }
        }

        protected override void HandleNewFullscreenIdAppearedAndShouldStop()
        {
            Stop();
        }

        protected override void HandleCloseFullScreenRequestedAndShouldPlay()
        {
            Play();
        }

        #endregion

        #region player

        protected override IFrameBufferPlayer CreatePlayer(IStream stream)
        {
            var liveStream = stream as ILiveStream;
            if (liveStream == null)
            {
                return null;
            }

            var parameters = new LivePlayerParameters
            {
                GpuDecoding = Spark.DAL.Properties.Settings.Default.GPUDecoding,
                UseMediaFramePresenter = true,
                UseHardwareRendering = UseHardwareRendering,
                MediaFramePresenterParameters = new MediaFramesPresenterStreamParameters
                {
                    Uid = liveStream.Uid,
                    MinFrameQueuesLatency = this.commonSettings.PresenterMinFrameQueuesLatency,
                    MaxFrameQueuesLatency = this.commonSettings.PresenterMaxFrameQueuesLatency,
                }
            };
            return liveStream.CreateLivePlayer(parameters);
        }

        protected override void ReleasePlayer(IFrameBufferPlayer player)
        {
            var livePlayer = player as ILivePlayer;
            if (livePlayer != null && livePlayer.SourceStream != null)
            {
                livePlayer.SourceStream.ReleasePlayer(livePlayer);
            }
        }

        protected override void AttachPlayerEventHandlers(IFrameBufferPlayer player)
        {
            base.AttachPlayerEventHandlers(player);

            var livePlayer = player as ILivePlayer;
            if (livePlayer != null)
            {
                livePlayer.OnCanPlayChanged += LivePlayer_OnCanPlayChanged;
                livePlayer.OnPlaybackCriticalPerformances += LivePlayer_OnPlaybackCriticalPerformances;
            }
        }

        protected override void DetachPlayerEventHandlers(IFrameBufferPlayer player)
        {
            base.DetachPlayerEventHandlers(player);

            var livePlayer = player as ILivePlayer;
            if (livePlayer != null)
            {
                livePlayer.OnCanPlayChanged -= LivePlayer_OnCanPlayChanged;
                livePlayer.OnPlaybackCriticalPerformances -= LivePlayer_OnPlaybackCriticalPerformances;
            }
        }

        private void LivePlayer_OnCanPlayChanged(object sender, CanExecutePlayerOperationsChangedEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(DispatcherPriority.Render, () => OnPropertyChanged(() => CanPlay), () => !this.disposed);
        }

        private void LivePlayer_OnPlaybackCriticalPerformances(object sender, PlaybackCriticalPerformancesArgs e)
        {
            this.dispatcher.SafeAccessAsync(DispatcherPriority.Render, () => ArePlaybackPerformancesCritical = true, () => !this.disposed);
        }

        protected override void ResetPlaybackCriticalPerformances()
        {
            ArePlaybackPerformancesCritical = false;
        }

        #endregion

        #region streams

        protected override void FillAvailableStreamsListCore()
        {
            if (this.disposed)
            {
                return;
            }

            SelectedStream = null;
            ClearAvailableStreamsList();
            if (VideoInput == null)
            {
                return;
            }

            foreach (var videoStream in VideoInput.VideoStreams.OrderBy(vs => vs.Name))
            {
                var vm = this.viewModelResolver.GetViewModel<VideoStreamViewModel>();
                if (vm != null)
                {
                    vm.Initialize(videoStream, Player);
                    AvailableStreams.Add(vm);
                }
            }
        }

        /// <summary>Keeps in <see cref="AbstractSingleVideoInputDeviceViewModel.Streams"/> the live streams the user has the live privilege of.</summary>
        protected override void SynchronizeStreamsWithAvailableStreams()
        {
            var available = AvailableStreams.OfType<VideoStreamViewModel>().ToList();
            AreStreamsEmpty = available.Count == 0;

            var allowed = available.Where(vm => vm.VideoStream != null && vm.VideoStream.IsLivePrivilegeAcquired).ToList();
            AreStreamsPrivilegesAcquired = allowed.Count > 0;

            var current = SelectedStream;
            Streams.OfType<VideoStreamViewModel>().Except(allowed).ToList().ForEach(vm => Streams.Remove(vm));
            allowed.Except(Streams.OfType<VideoStreamViewModel>()).ToList().ForEach(vm => Streams.Add(vm));

            if (current == null || !Streams.Contains(current))
            {
                SelectStream(current != null ? Guid.Empty : this.streamUidToSelect);
            }
        }

        protected override void FillAvailableAnalyticsStreamsListCore()
        {
            if (this.disposed)
            {
                return;
            }

            ClearAvailableAnalyticsStreamsList();
            if (VideoInput == null)
            {
                return;
            }

            foreach (var analyticsStream in VideoInput.AllAnalyticsStreams)
            {
                StreamViewModel vm = null;
                if (analyticsStream is IAnalyticsStreamPerimeter)
                {
                    vm = this.viewModelResolver.GetViewModel<AnalyticsStreamPerimeterViewModel>();
                }
                else if (analyticsStream is IAnalyticsStreamOnEdge)
                {
                    vm = this.viewModelResolver.GetViewModel<AnalyticsStreamOnEdgeViewModel>();
                }

                if (vm != null)
                {
                    vm.Initialize(analyticsStream, Player);
                    AvailableAnalyticsStreams.Add(vm);
                }
            }
        }

        /// <summary>Shows the enabled analytics streams when the analytics are enabled on the tile.</summary>
        protected override void SynchronizeAnalyticsStreamsWithAvailableAnalyticsStreams()
        {
            AnalyticsStreams.Clear();
            if (AreAnalyticsEnabled)
            {
                AvailableAnalyticsStreams.Where(vm => vm.Enabled).ToList().ForEach(vm => AnalyticsStreams.Add(vm));
            }
        }

        /// <summary>An analytics stream shown on the tile is in error when it is not connected or not receiving.</summary>
        protected override void EvaluateAreAnalyticsInError()
        {
            AreAnalyticsInError = AreAnalyticsEnabled &&
                                  AnalyticsStreams.Any(vm => !vm.IsConnected || !vm.IsStreamConnected || !vm.IsStreamReceiving);
        }

        #endregion
    }
}
