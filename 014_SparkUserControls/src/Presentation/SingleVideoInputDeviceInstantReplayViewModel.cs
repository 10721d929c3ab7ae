/*
 * Instant-replay variant of the single video input device playback view model: it takes the same
 * services as the playback base class and passes them straight through. On top of the base it
 * always turns autoplay on, turns off manual recording and tick-bar zoom, and copies the requested
 * zoom state from the initialize parameters. Its thumbnail evaluation overrides pin every
 * thumbnail flag to false, so any base-class code that calls them gets those fixed values. Live
 * privilege changes raised by the video stream are ignored.
 */
using System.Windows;
using Spark.Cameras;
using Spark.Cameras.Export;
using Spark.Client.Sdk;
using Spark.Client.Sdk.ControlKeyboards;
using Spark.DAL;
using Spark.Localization;
using Spark.Media;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.Messaging;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.Windows.Input;

namespace Spark.UserControls.Presentation {
    public class SingleVideoInputDeviceInstantReplayViewModel : AbstractSingleVideoInputDevicePlaybackViewModel {
        private bool disposed;

        public SingleVideoInputDeviceInstantReplayViewModel(
            global::Topics.Radical.ComponentModel.Messaging.IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            global::Topics.Radical.Windows.Presentation.ComponentModel.IConventionsHandler conventions,
            IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            IViewModelResolver viewModelResolver,
            IBlinkingService blinkingService,
            IBufferingMonitor bufferingMonitor,
            IUserControlResolver userControlResolver,
            Spark.Interop.MediaData.Services.IDownloadParametersFactory downloadParametersFactory,
            IExportProcessManager exportProcessManager,
            IClientSdkFactory clientSdkFactory,
            IControlKeyboardManager controlKeyboardManager,
            ICommonSettingsFactory commonSettingsFactory,
            IKeyboard keyboard,
            IMouse mouse)
            : base(broker, dispatcher, systemTouchSupported, conventions, renderingPerformanceMonitor,
                   viewModelResolver, blinkingService, bufferingMonitor, userControlResolver, downloadParametersFactory, exportProcessManager, clientSdkFactory, controlKeyboardManager, commonSettingsFactory, keyboard, mouse) {
            this.disposed = false;
        }


        public void Initialize(SingleVideoInputDeviceInstantReplayViewModelInitializeParameters parameters) {
            // Autoplay is written into the caller's parameters object before it is handed to
            // base.Initialize, so the base initialization sees it whatever the caller passed. The
            // caller's object keeps the change.
            parameters.ShouldAutoplay = true;
            base.Initialize(parameters);

            // These assignments come after base.Initialize, so they win over any value the base
            // initialization gave these properties.
            IsManualRecordingSupported = false;
            TickBarZoomLevel = 0;
            ZoomLevel = parameters.ZoomLevel;
            TopLeftZoommedSource = parameters.TopLeftZoomed;
        }

        protected override void EvaluateAreThumbnailsActive() {
            AreThumbnailsActive = false;
        }

        /// <summary>
        /// All four flags are cleared, not only availability, so support, enablement and privileges
        /// also read as off.
        /// </summary>
        protected override void EvaluateAreThumbnailsAvailable() {
            AreThumbnailsSupported = false;
            AreThumbnailsEnabled = false;
            AreThumbnailsPrivilegesAcquired = false;
            AreThumbnailsAvailable = false;
        }

        /// <summary>
        /// Empty override: a live privilege change on the stream has no effect here.
        /// </summary>
        protected override void VideoStream_OnLivePrivilegeChanged(object sender, PrivilegeChangedEventArgs e) { }

        /// <summary>
        /// Marks the instance disposed on the first call only; base.Dispose still runs on every
        /// call with the same disposing argument.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (!disposed) {
                this.disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
