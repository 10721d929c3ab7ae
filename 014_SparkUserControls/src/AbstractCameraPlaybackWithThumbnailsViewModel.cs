using Spark.Cameras.Export;
using Spark.Cameras.Services;
using Spark.DAL;
using Spark.Interop.MediaData.Services;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.UserControls
{
    /// <summary>
    /// Base of the legacy camera playback tiles that show the recording's stream type beside the recording button
    /// (the Atomic playback and the file-sequence playback).
    /// </summary>
    public abstract class AbstractCameraPlaybackWithThumbnailsViewModel : AbstractCameraPlaybackViewModel
    {
        protected AbstractCameraPlaybackWithThumbnailsViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            IConventionsHandler conventions,
            IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            ISystemTouchSupported systemTouchSupported,
            IViewModelResolver viewModelResolver,
            ICameraHealthMonitorFactory cameraHealthMonitorFactory,
            IBufferingMonitor bufferingMonitor,
            IDownloadParametersFactory downloadParametersFactory,
            IExportProcessManager exportProcessManager,
            IAppConfiguration appConfiguration,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, conventions, renderingPerformanceMonitor, systemTouchSupported, viewModelResolver, cameraHealthMonitorFactory, bufferingMonitor, downloadParametersFactory, exportProcessManager, appConfiguration, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => IsShowStreamTypeInfoWithRecordingButton, true);
        }

        /// <summary>Whether the stream type is shown beside the recording button.</summary>
        public virtual bool IsShowStreamTypeInfoWithRecordingButton
        {
            get { return GetPropertyValue(() => IsShowStreamTypeInfoWithRecordingButton); }
            set { SetPropertyValue(() => IsShowStreamTypeInfoWithRecordingButton, value); }
        }
    }
}
