/*
 * Standard playback view model for a single video input device. It forwards every dependency
 * unchanged to the playback base class, and its only change to the base is that the stream's live
 * privilege changes are ignored.
 */
using System.Windows;
using Spark.Cameras;
using Spark.Cameras.Export;
using Spark.Client.Sdk;
using Spark.Client.Sdk.ControlKeyboards;
using Spark.DAL;
using Spark.Localization;
using Spark.Media;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.Messaging;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.Windows.Input;

namespace Spark.UserControls.Presentation {
    public class SingleVideoInputDevicePlaybackViewModel : AbstractSingleVideoInputDevicePlaybackViewModel {
        /// <summary>
        /// All sixteen services go straight to the base constructor in their declared order, and
        /// this class stores none of them itself.
        /// </summary>
        public SingleVideoInputDevicePlaybackViewModel(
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
        }

        /// <summary>
        /// Empty override, as in the instant-replay view model, so live privilege changes on the
        /// video stream do nothing here.
        /// </summary>
        protected override void VideoStream_OnLivePrivilegeChanged(object sender, PrivilegeChangedEventArgs e) { }
    }
}
