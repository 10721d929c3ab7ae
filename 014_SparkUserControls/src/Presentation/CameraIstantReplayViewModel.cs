/*
 * Instant-replay view model over a camera archive that starts playback by itself once recordings
 * first arrive. Initialize raises a one-shot flag and copies the zoom settings from the
 * parameters. Whichever recordings update comes first, buffered or not, clears the flag and calls
 * PlayPause exactly once. High-quality playback starts disabled, and recording controls are always
 * reported as unavailable.
 */
using log4net;
using System;
using System.Windows;
using Spark.Interop.MediaSources;
using Spark.DAL;
using Spark.Cameras;
using Spark.Media;
using Spark.Client.Sdk;
using Spark.UserControls.Presentation.ComponentModel;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Linq;
using Spark.Utils;
using Spark.Utils.Services;
using Spark.Utils.MVVM;
using Spark.Utils.Settings;
using Spark.Cameras.Services;
using Spark.UserControls.Services;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.Interop.MediaData;
using System.Windows.Threading;
using Spark.Interop.MediaData.Services;
using Spark.Cameras.Export;
using Spark.Utils.Extensions;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Topics.Radical.Validation;
using Topics.Radical.Windows.Input;
using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public class CameraIstantReplayViewModel : AbstractCameraPlaybackViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CameraIstantReplayViewModel));
        /// <summary>
        /// Raised by Initialize and cleared by the first recordings update that starts playback, so
        /// later updates never toggle playback again.
        /// </summary>
        private bool isFirstAccessToThisIstantReplay;

        private const int TIMER_POLLING_PERIOD = 1000;
        private static readonly TimeSpan GET_CAMERA_TIME_TIMESPAN = TimeSpan.FromSeconds(5);

        public CameraIstantReplayViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, IConventionsHandler conventions,
                                            IRenderingPerfomanceMonitor renderingPerformanceMonitor,
                                            ISystemTouchSupported systemTouchSupported, IViewModelResolver viewModelResolver,
                                            ICameraHealthMonitorFactory cameraHealthMonitorFactory,
                                            IBufferingMonitor bufferingMonitor, IDownloadParametersFactory downloadParametersFactory,
                                            IExportProcessManager exportProcessManager,
                                            IAppConfiguration appConfiguration, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, conventions, renderingPerformanceMonitor, systemTouchSupported, viewModelResolver,
                    cameraHealthMonitorFactory, bufferingMonitor, downloadParametersFactory, exportProcessManager, appConfiguration, commonSettingsFactory)
        {
            // Set before Initialize runs, so a bound view shows high quality as disabled from the
            // start.
            SetInitialPropertyValue(() => IsHighQualityDisabled, true);
        }

        public override void Initialize(CameraPlaybackViewModelInitializeParameters parameters)
        {
            // The base runs first. The assignments after it then replace any tick bar zoom and
            // zoom values it set with this view's own values: the tick bar zoom is reset to 0 and
            // the view zoom comes from the parameters.
            base.Initialize(parameters);
            TickBarZoomLevel = 0;
            isFirstAccessToThisIstantReplay = true;

            ZoomLevel = parameters.ZoomLevel;
            TopLeftZoommedSource = parameters.TopLeftZoommed;

            // The model id is found from a product code built from the camera's vendor and model.
            // Only the two Atomic model ids take the branch below.
            Guid cameraModelId = SupportedCameras.GetCameraModelIdByProductCode(SupportedCameras.GetProductCode(archiveCamera.Camera.Vendor, archiveCamera.Camera.Model));
            if (cameraModelId == SupportedCameras.CameraModelIds.SPARK_ATOMIC || cameraModelId == SupportedCameras.CameraModelIds.SPARK_ATOMIC_RTSP)
            {
                StartPollingToCheckIfAtomicInRecording();
            }
        }

        public bool IsHighQualityDisabled
        {
            get { return GetPropertyValue(() => IsHighQualityDisabled); }
            set { SetPropertyValue(() => IsHighQualityDisabled, value); }
        }

        /// <summary>
        /// Always false, so recording can't be started or stopped from an instant replay whatever
        /// state the base class holds.
        /// </summary>
        public override bool CanRecordingControls
        {
            get { return false; }
        }

        private void StartPollingToCheckIfAtomicInRecording()
        {
            return;
        }

        private void GoToLastRecordingsWithoutEndTime(object obj)
        {
            return;
        }

        /// <summary>
        /// The base update always runs first. Playback is started here only on the first update and
        /// only when buffering is off, because with buffering on the buffered update below starts
        /// it instead.
        /// </summary>
        protected override void RecordingsViewModelUpdate()
        {
            base.RecordingsViewModelUpdate();
            if (isFirstAccessToThisIstantReplay && !IsBufferingEnabled)
            {
                // The flag is cleared before PlayPause, so any update that PlayPause triggers in
                // turn sees false and can't toggle playback a second time.
                isFirstAccessToThisIstantReplay = false;
                PlayPause();
            }
        }

        /// <summary>
        /// On the first buffered update only PlayPause runs and the base update is skipped. This is
        /// unlike the unbuffered path, where the base always runs. From the second call on, only
        /// the base update runs.
        /// </summary>
        protected override void BufferedRecordingsViewModelUpdate()
        {
            if (isFirstAccessToThisIstantReplay)
            {
                isFirstAccessToThisIstantReplay = false;
                PlayPause();
            }
            else
            {
                base.BufferedRecordingsViewModelUpdate();
            }
        }

        #region Cleanup

        private bool disposed = false;

        /// <summary>
        /// Only the local flag changes here. base.Dispose is called on every invocation.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
