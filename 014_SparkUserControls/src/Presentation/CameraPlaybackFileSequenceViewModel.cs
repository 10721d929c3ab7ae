/*
 * Playback view model with thumbnails for a file-sequence source that switches off features the
 * base class offers. It always reports high-quality snapshots and recording controls as
 * unavailable. It also always reports the stream type info next to the recording button as hidden.
 * Everything else, including playback and thumbnails, comes unchanged from
 * AbstractCameraPlaybackWithThumbnailsViewModel.
 */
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
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils.Settings;
using Spark.Utils.Extensions;
using Topics.Radical.Validation;
using System.Diagnostics.CodeAnalysis;
using Spark.Media;
using log4net;
using System.Drawing.Imaging;
using Topics.Radical;
using Topics.Radical.Windows.Input;
using System.Windows.Controls;
using Topics.Radical.Linq;
using System.ServiceModel;
using Spark.DAL;

namespace Spark.UserControls.Presentation
{
    public class CameraPlaybackFileSequenceViewModel : AbstractCameraPlaybackWithThumbnailsViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CameraPlaybackFileSequenceViewModel));
        private bool disposed = false;

        public CameraPlaybackFileSequenceViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, IConventionsHandler conventions,
                                                    IRenderingPerfomanceMonitor renderingPerformanceMonitor,
                                                    ISystemTouchSupported systemTouchSupported, IViewModelResolver viewModelResolver,
                                                    ICameraHealthMonitorFactory cameraHealthMonitorFactory,
                                                    IBufferingMonitor bufferingMonitor, IDownloadParametersFactory downloadParametersFactory,
                                                    IExportProcessManager exportProcessManager,
                                                    IAppConfiguration appConfiguration, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, conventions, renderingPerformanceMonitor, systemTouchSupported, viewModelResolver,
                    cameraHealthMonitorFactory, bufferingMonitor, downloadParametersFactory, exportProcessManager, appConfiguration, commonSettingsFactory)
        {
        }

        /// <summary>
        /// Always false, so high-quality snapshots can't be taken from this view whatever the base
        /// would compute.
        /// </summary>
        public override bool CanGetHighQualityRecordingSnapshot
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always false, so the recording controls stay unavailable for file sequences.
        /// </summary>
        public override bool CanRecordingControls
        {
            get { return false; }
        }

        /// <summary>
        /// The getter and setter deliberately differ. Writes still reach the base, so its stored
        /// state is updated, but reads from here always return false.
        /// </summary>
        public override bool IsShowStreamTypeInfoWithRecordingButton
        {
            get { return false; }
            set
            {
                // For example, after assigning true, the base holds true while this property still
                // reads false.
                base.IsShowStreamTypeInfoWithRecordingButton = value;
            }
        }

        #region Cleanup

        /// <summary>
        /// Only the local flag changes. Disposal itself is left to base.Dispose, which runs on
        /// every call.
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
