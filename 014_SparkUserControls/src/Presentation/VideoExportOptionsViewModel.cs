using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using log4net;
using Spark.Cameras.Export;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Interop.MediaData;
using Spark.Localization;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.Messaging;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// Options of the export of a time range of the recorded stream a playback tile shows: destination folder,
    /// name, format and text overlay; starts the export process through the export process manager.
    /// </summary>
    public class VideoExportOptionsViewModel : AbstractViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(VideoExportOptionsViewModel));

        private readonly IExportProcessManager exportProcessManager;
        private readonly IAppConfiguration appConfiguration;
        private readonly IViewModelResolver viewModelResolver;

        public VideoExportOptionsViewModel(IMessageBroker broker,
                                           ISmartDispatcher dispatcher,
                                           ISystemTouchSupported systemTouchSupported,
                                           ICommonSettingsFactory commonSettingsFactory,
                                           IExportProcessManagerFactory exportProcessManagerFactory,
                                           IAppConfiguration appConfiguration,
                                           IViewModelResolver viewModelResolver)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // the factory hands the manager the export player's folders, which the Spark format copies
            this.exportProcessManager = exportProcessManagerFactory.Create();
            this.appConfiguration = appConfiguration;
            this.viewModelResolver = viewModelResolver;

            SetInitialPropertyValue(() => Device, () => null);
            SetInitialPropertyValue(() => VideoInput, () => null);
            SetInitialPropertyValue(() => RecordedStreams, new ObservableCollection<VideoExportOptionsRecordedStreamViewModel>());
            SetInitialPropertyValue(() => SelectedRecordedStream, () => null);
            SetInitialPropertyValue(() => StartTimeUTC, DateTime.MinValue);
            SetInitialPropertyValue(() => StopTimeUTC, DateTime.MinValue);
            SetInitialPropertyValue(() => ExportName, string.Empty);
            SetInitialPropertyValue(() => DestinationFolder, string.Empty);
            SetInitialPropertyValue(() => AvailableFormats, new[] { VideoExportFormatsType.SparkFormat, VideoExportFormatsType.StandardFormat, VideoExportFormatsType.StillFrames });
            SetInitialPropertyValue(() => SelectedFormat, VideoExportFormatsType.SparkFormat);
            SetInitialPropertyValue(() => IsTextOverlayEnabled, false);
        }

        #region properties

        public IDevice Device
        {
            get { return GetPropertyValue(() => Device); }
            private set { SetPropertyValue(() => Device, value); }
        }

        public IVideoInput VideoInput
        {
            get { return GetPropertyValue(() => VideoInput); }
            private set { SetPropertyValue(() => VideoInput, value); }
        }

        /// <summary>The recorded streams of the video input, each with whether it has recordings to export in the range.</summary>
        public ObservableCollection<VideoExportOptionsRecordedStreamViewModel> RecordedStreams
        {
            get { return GetPropertyValue(() => RecordedStreams); }
        }

        public VideoExportOptionsRecordedStreamViewModel SelectedRecordedStream
        {
            get { return GetPropertyValue(() => SelectedRecordedStream); }
            set { SetPropertyValue(() => SelectedRecordedStream, value); }
        }

        public DateTime StartTimeUTC
        {
            get { return GetPropertyValue(() => StartTimeUTC); }
            private set { SetPropertyValue(() => StartTimeUTC, value); }
        }

        public DateTime StopTimeUTC
        {
            get { return GetPropertyValue(() => StopTimeUTC); }
            private set { SetPropertyValue(() => StopTimeUTC, value); }
        }

        public string ExportName
        {
            get { return GetPropertyValue(() => ExportName); }
            set { SetPropertyValue(() => ExportName, value); }
        }

        public string DestinationFolder
        {
            get { return GetPropertyValue(() => DestinationFolder); }
            set { SetPropertyValue(() => DestinationFolder, value); }
        }

        public VideoExportFormatsType[] AvailableFormats
        {
            get { return GetPropertyValue(() => AvailableFormats); }
        }

        public VideoExportFormatsType SelectedFormat
        {
            get { return GetPropertyValue(() => SelectedFormat); }
            set { SetPropertyValue(() => SelectedFormat, value); }
        }

        /// <summary>Whether the exported frames get the time and device text written over them.</summary>
        public bool IsTextOverlayEnabled
        {
            get { return GetPropertyValue(() => IsTextOverlayEnabled); }
            set { SetPropertyValue(() => IsTextOverlayEnabled, value); }
        }

        #endregion

        /// <summary>The range [<paramref name="startTimeUtc"/>, <paramref name="stopTimeUtc"/>] of <paramref name="recordedStream"/> is to be exported.</summary>
        public void Initialize(IDevice device, IVideoInput videoInput, IRecordedStream recordedStream, DateTime startTimeUtc, DateTime stopTimeUtc)
        {
            Device = device;
            VideoInput = videoInput;
            StartTimeUTC = startTimeUtc;
            StopTimeUTC = stopTimeUtc;
            ExportName = string.Format("{0} {1:yyyyMMdd HHmmss}", device != null ? device.Name : string.Empty, startTimeUtc).Trim();

            var streams = videoInput != null ? videoInput.RecordedStreams.ToList() : new List<IRecordedStream>();
            if (recordedStream != null && !streams.Any(s => s.Uid == recordedStream.Uid))
            {
                streams.Insert(0, recordedStream);
            }

            foreach (var stream in streams)
            {
                var vm = this.viewModelResolver.GetViewModel<VideoExportOptionsRecordedStreamViewModel>();
                vm.Initialize(stream, startTimeUtc, stopTimeUtc);
                RecordedStreams.Add(vm);
            }

            SelectedRecordedStream = RecordedStreams.FirstOrDefault(vm => recordedStream != null && vm.Uid == recordedStream.Uid)
                                     ?? RecordedStreams.FirstOrDefault();
        }

        #region commands

        public bool CanBrowseDirectory
        {
            get { return true; }
        }

        public void BrowseDirectory()
        {
            using (var folderBrowser = new FolderBrowserDialog())
            {
                folderBrowser.ShowNewFolderButton = true;
                if (!string.IsNullOrWhiteSpace(DestinationFolder))
                {
                    folderBrowser.SelectedPath = DestinationFolder;
                }

                if (folderBrowser.ShowDialog() == DialogResult.OK)
                {
                    DestinationFolder = folderBrowser.SelectedPath;
                }
            }
        }

        /// <summary>An export needs a non-empty range, a stream the user may export, a destination and a name.</summary>
        public bool CanStartExport
        {
            get
            {
                return StartTimeUTC < StopTimeUTC &&
                       SelectedRecordedStream != null &&
                       SelectedRecordedStream.RecordedStream != null &&
                       SelectedRecordedStream.Status != VideoExportOptionsRecordedStreamStatus.NoExportPrivilege &&
                       !string.IsNullOrWhiteSpace(DestinationFolder) &&
                       !string.IsNullOrWhiteSpace(ExportName);
            }
        }

        public void StartExport()
        {
            if (!CanStartExport)
            {
                return;
            }

            try
            {
                var parameters = new ExportProcessParameters
                {
                    ProcessId = Guid.NewGuid(),
                    Name = ExportName.Trim(),
                    DestinationFolder = Path.Combine(DestinationFolder.Trim(), ExportName.Trim()),
                    Devices = new Dictionary<IDevice, IList<IRecordedStream>>
                    {
                        { Device, new List<IRecordedStream> { SelectedRecordedStream.RecordedStream } }
                    },
                    FormatType = VideoExportFormatsTypeUtils.ConvertToFormatType(SelectedFormat),
                    EnableVideoOverlay = IsTextOverlayEnabled,
                    BlittingFontCachePath = this.appConfiguration.BlitterFontCacheFilePath,
                    UseBufferedRecordedStreams = false,
                    StartTime = StartTimeUTC,
                    StopTime = StopTimeUTC,
                };

                this.exportProcessManager.EnqueueExportProcess(parameters);

                this.broker.Broadcast(this, new ShowVideoExportSummaryRequested());
            }
            catch (Exception ex)
            {
                log.Error("Unable to start the export " + ExportName, ex);
                var message = string.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.ExportProcessStartFailed, ExportName, "") + ". " + Strings.Details + ": " + ex.Message;
                this.broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(message, string.Empty, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error));
            }
            this.broker.Broadcast(this, new CloseViewRequest(this));
        }

        public bool CanCancel
        {
            get { return true; }
        }

        public void Cancel()
        {
            this.broker.Broadcast(this, new CloseViewRequest(this));
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RecordedStreams.ToList().ForEach(vm => vm.Dispose());
                RecordedStreams.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
