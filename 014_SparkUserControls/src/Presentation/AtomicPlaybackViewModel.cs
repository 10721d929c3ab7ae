/*
 * Playback view model with thumbnails that hides recordings lying past the camera's last measured
 * time while the camera is recording. Both recording lookups share one guard: when IsInRecording
 * equals true and the requested UTC time is later than lastCameraUtcTimeMeasured, they return null
 * without asking the base class. Otherwise the base lookup decides. Both values come from the base
 * class, so this type adds no state of its own apart from a disposal flag.
 */
using System;
using Topics.Radical.ComponentModel.Messaging;
using Spark.Utils;
using Spark.Utils.Services;
using Spark.UserControls.Services;
using Spark.Cameras.Services;
using Spark.Cameras;
using System.Windows;
using Spark.Utils.MVVM;
using Spark.Interop.MediaData.Services;
using Spark.Interop.MediaData;
using Spark.Cameras.Export;
using Spark.UserControls.Presentation.InitializeParameters;
using Topics.Radical.Windows.Presentation.ComponentModel;
using log4net;
using Spark.UserControls.Presentation.ComponentModel;
using System.Windows.Threading;
using System.Linq.Expressions;
using Spark.Utils.Extensions;
using Topics.Radical.Validation;
using Topics.Radical.Linq;
using Spark.Utils.Settings;
using System.Diagnostics.CodeAnalysis;
using Spark.DAL;

namespace Spark.UserControls.Presentation
{
    public class AtomicPlaybackViewModel : AbstractCameraPlaybackWithThumbnailsViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AtomicPlaybackViewModel));
        private bool disposed = false;

        private static readonly TimeSpan GET_CAMERA_TIME_TIMESPAN = TimeSpan.FromSeconds(5);

        public AtomicPlaybackViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, IConventionsHandler conventions,
                                        IRenderingPerfomanceMonitor renderingPerformanceMonitor,
                                        ISystemTouchSupported systemTouchSupported, IViewModelResolver viewModelResolver,
                                        ICameraHealthMonitorFactory cameraHealthMonitorFactory,
                                        IBufferingMonitor bufferingMonitor, IDownloadParametersFactory downloadParametersFactory,
                                        IExportProcessManager exportProcessManager,
                                        IAppConfiguration appConfiguration, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, conventions, renderingPerformanceMonitor, systemTouchSupported, viewModelResolver,
                    cameraHealthMonitorFactory, bufferingMonitor, downloadParametersFactory, exportProcessManager, appConfiguration, commonSettingsFactory)
        {
            StartPollingToCheckIfAtomicInRecording();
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
        /// With lastCameraUtcTimeMeasured at 10:00:00 and IsInRecording true, a request for
        /// 10:00:03 returns null, while 10:00:00 itself or 09:59:59 fall through to the base lookup
        /// because the comparison is strictly greater-than.
        /// </summary>
        protected override RecordingViewModel GetSelectedEncoderRecordingInCurrentUtcTime(DateTime timestampUtc)
        {
            // Only a value equal to true enables the guard, so while the camera is not recording
            // every time goes to the base.
            if (IsInRecording == true && timestampUtc > lastCameraUtcTimeMeasured)
            {
                return null;
            }
            return base.GetSelectedEncoderRecordingInCurrentUtcTime(timestampUtc);
        }

        /// <summary>
        /// Applies the same cutoff as the encoder lookup above, so selecting by time and resolving
        /// a time give the same answer past the measured camera time.
        /// </summary>
        protected override RecordingViewModel GetRecordingViewModelInSpecifiedTime(DateTime time)
        {
            if (IsInRecording == true && time > lastCameraUtcTimeMeasured)
            {
                return null;
            }
            return base.GetRecordingViewModelInSpecifiedTime(time);
        }

        #region Cleanup

        /// <summary>
        /// The flag is set once, but base.Dispose runs on every call, so the base class handles
        /// repeated disposal itself.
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
