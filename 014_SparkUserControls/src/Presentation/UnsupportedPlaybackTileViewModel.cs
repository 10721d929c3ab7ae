/*
 * A tile view model for a playback source that cannot be played. It derives from the
 * single-video-input tile and overrides that base's hooks, so the tile lists no streams or
 * analytics streams, creates no player, disables recording controls and ignores resource,
 * privilege and fullscreen events. Only CanRecordingControls, CreatePlayer and
 * EvaluateAreAnalyticsInError return or set a value; every other override here is empty.
 */
using Spark.Client.Sdk;
using Spark.Client.Sdk.ControlKeyboards;
using Spark.Client.Sdk.Players;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.UserControls.Presentation
{
    public class UnsupportedPlaybackTileViewModel : AbstractSingleVideoInputDeviceViewModel
    {
        public UnsupportedPlaybackTileViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IConventionsHandler conventions,
            IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            IViewModelResolver viewModelResolver,
            Spark.UserControls.Services.IBlinkingService blinkingService,
            IClientSdkFactory clientSdkFactory,
            IControlKeyboardManager controlKeyboardManager,
            Spark.DAL.ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, conventions, renderingPerformanceMonitor, viewModelResolver, blinkingService, clientSdkFactory, controlKeyboardManager, commonSettingsFactory)
        {
        }

        #region Properties

        /// <summary>
        /// Always false, so anything bound to the recording command stays disabled for this tile.
        /// </summary>
        public override bool CanRecordingControls
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Left empty, so a direct call does nothing.
        /// </summary>
        public override void RecordingControls()
        {
            // Do nothing
        }

        protected override void CascadeNotificationSelectedStreamChanged(StreamViewModel oldValue, StreamViewModel newValue)
        {
            // Do nothing, empty implementation
        }

        /// <summary>
        /// Returns null for every stream. Because ReleasePlayer is empty as well, this tile never
        /// holds any player state.
        /// </summary>
        protected override IFrameBufferPlayer CreatePlayer(IStream stream)
        {
            return null;
        }

        /// <summary>
        /// Left empty, so this tile adds no entries when the base asks it to fill the available
        /// streams.
        /// </summary>
        protected override void FillAvailableStreamsListCore()
        {
            // Do nothing, empty implementation
        }

        /// <summary>
        /// There is nothing to synchronize, because no streams are ever listed.
        /// </summary>
        protected override void SynchronizeStreamsWithAvailableStreams()
        {
            // Do nothing, empty implementation
        }

        protected override void ReleasePlayer(IFrameBufferPlayer player)
        {
            // Do nothing, empty implementation
        }

        /// <summary>
        /// Fixed at false, so this tile never reports analytics as being in error.
        /// </summary>
        protected override void EvaluateAreAnalyticsInError()
        {
            this.AreAnalyticsInError = false;
        }

        protected override void FillAvailableAnalyticsStreamsListCore()
        {
            // Do nothing, empty implementation
        }

        protected override void SynchronizeAnalyticsStreamsWithAvailableAnalyticsStreams()
        {
            // Do nothing, empty implementation
        }

        protected override void ResetPlaybackCriticalPerformances()
        {
            // Do nothing, empty implementation
        }

        /// <summary>
        /// The resource and privilege handlers below are empty, since there is no stream or player
        /// whose state they could update.
        /// </summary>
        protected override void Client_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            // Do nothing, empty implementation
        }

        protected override void Client_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            // Do nothing, empty implementation
        }

        protected override void VideoInput_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            // Do nothing, empty implementation
        }

        protected override void VideoInput_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            // Do nothing, empty implementation
        }

        protected override void VideoStream_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            // Do nothing, empty implementation
        }

        protected override void VideoStream_OnLivePrivilegeChanged(object sender, PrivilegeChangedEventArgs e)
        {
            // Do nothing, empty implementation
        }

        /// <summary>
        /// Both fullscreen hooks are empty because nothing is playing that could be stopped or
        /// resumed.
        /// </summary>
        protected override void HandleNewFullscreenIdAppearedAndShouldStop()
        {
            // Do nothing, empty implementation
        }

        protected override void HandleCloseFullScreenRequestedAndShouldPlay()
        {
            // Do nothing, empty implementation
        }

        #endregion
    }
}
