/*
 * Shows the details of one export process in a view: its name, camera, progress, bandwidths,
 * times, status, and its error and warning messages. Initialize binds the model to an
 * ExportProcess, loads that process's existing messages, then calls UpdateDetails to copy its
 * current values into bindable properties. From then on, three broker subscriptions set up in the
 * constructor react only to messages about that same process instance. Each one queues work on the
 * dispatcher at Background priority, either refreshing every detail or appending one new message.
 * A disposed flag, set in Dispose, is passed to every queued action as a guard condition.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using Topics.Radical.Windows.Presentation;
using Topics.Radical.Windows.Presentation.Messaging;
using Spark.Cameras;
using Spark.Cameras.Export;
using Spark.Cameras.Messaging;
using Spark.Client.Sdk;
using Spark.Interop.MediaData;
using Spark.Localization;
using Spark.Membership;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.Extensions;
using log4net;
using Topics.Radical;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;

namespace Spark.UserControls.Presentation
{
    public class VideoExportDetailsViewModel : AbstractViewModel
    {
        #region public properties

        public TimeZoneInfo TimeZoneInfo
        {
            get { return GetPropertyValue(() => TimeZoneInfo); }
            private set { SetPropertyValue(() => TimeZoneInfo, value); }
        }

        public DateTime EndTime
        {
            get { return GetPropertyValue(() => EndTime); }
            private set { SetPropertyValue(() => EndTime, value); }
        }

        public TimeSpan? RemainingTime
        {
            get { return GetPropertyValue(() => RemainingTime); }
            private set { SetPropertyValue(() => RemainingTime, value); }
        }

        public bool IsErrorsInExport
        {
            get { return GetPropertyValue(() => IsErrorsInExport); }
            private set { SetPropertyValue(() => IsErrorsInExport, value); }
        }

        public bool IsWarningsInExport
        {
            get { return GetPropertyValue(() => IsWarningsInExport); }
            private set { SetPropertyValue(() => IsWarningsInExport, value); }
        }

        public string WarningsLabelString
        {
            get { return GetPropertyValue(() => WarningsLabelString); }
            private set { SetPropertyValue(() => WarningsLabelString, value); }
        }

        public string ErrorsLabelString
        {
            get { return GetPropertyValue(() => ErrorsLabelString); }
            private set { SetPropertyValue(() => ErrorsLabelString, value); }
        }

        public string VideoExportName
        {
            get { return GetPropertyValue(() => VideoExportName); }
            private set { SetPropertyValue(() => VideoExportName, value); }
        }

        public string CameraName
        {
            get { return GetPropertyValue(() => CameraName); }
            private set { SetPropertyValue(() => CameraName, value); }
        }

        public ExportStatus Status
        {
            get { return GetPropertyValue(() => Status); }
            private set { SetPropertyValue(() => Status, value); }
        }

        public double ProgressExport
        {
            get { return GetPropertyValue(() => ProgressExport); }
            private set { SetPropertyValue(() => ProgressExport, value); }
        }

        public double VideoExportBitrate
        {
            get { return GetPropertyValue(() => VideoExportBitrate); }
            private set { SetPropertyValue(() => VideoExportBitrate, value); }
        }

        public double WriteBitrate
        {
            get { return GetPropertyValue(() => WriteBitrate); }
            private set { SetPropertyValue(() => WriteBitrate, value); }
        }

        public DateTime ProcessStartTime
        {
            get { return GetPropertyValue(() => ProcessStartTime); }
            private set { SetPropertyValue(() => ProcessStartTime, value); }
        }

        public VideoExportFormatsType VideoExportFormat
        {
            get { return GetPropertyValue(() => VideoExportFormat); }
            private set { SetPropertyValue(() => VideoExportFormat, value); }
        }

        public DateTime VideoExportStartTime
        {
            get { return GetPropertyValue(() => VideoExportStartTime); }
            private set { SetPropertyValue(() => VideoExportStartTime, value); }
        }

        public DateTime VideoExportEndTime
        {
            get { return GetPropertyValue(() => VideoExportEndTime); }
            private set { SetPropertyValue(() => VideoExportEndTime, value); }

        }

        public string VideoExportLocation
        {
            get { return GetPropertyValue(() => VideoExportLocation); }
            private set { SetPropertyValue(() => VideoExportLocation, value); }
        }

        public ObservableCollection<ExportMessage> ErrorMessages
        {
            get { return GetPropertyValue(() => ErrorMessages); }
            private set { SetPropertyValue(() => ErrorMessages, value); }
        }

        public ObservableCollection<ExportMessage> WarningMessages
        {
            get { return GetPropertyValue(() => WarningMessages); }
            private set { SetPropertyValue(() => WarningMessages, value); }
        }
        #endregion

        #region private properties

        private static readonly ILog log = LogManager.GetLogger(typeof(VideoExportDetailsViewModel));
        /// <summary>
        /// Stays null until Initialize is called. Each broker handler compares the incoming
        /// message's process with this field by reference, so notifications about other export
        /// processes are ignored.
        /// </summary>
        private ExportProcess exportProcess;

        /// <summary>
        /// Set only in Dispose. The lambdas given to SafeAccessAsync read it as their guard, so
        /// they see the disposed state when the queued work runs, not when it was queued.
        /// </summary>
        private bool disposed;
        #endregion

        #region constructor

        public VideoExportDetailsViewModel(Topics.Radical.ComponentModel.Messaging.IMessageBroker broker, ISmartDispatcher dispatcher, Spark.Utils.Services.ISystemTouchSupported systemTouchSupported, Spark.DAL.ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            exportProcess = null;

            disposed = false;

            #region register properties

            SetInitialPropertyValue(() => EndTime, DateTime.MinValue);
            SetInitialPropertyValue(() => VideoExportName, String.Empty);
            SetInitialPropertyValue(() => CameraName, String.Empty);
            SetInitialPropertyValue(() => ProgressExport, 0);
            SetInitialPropertyValue(() => VideoExportBitrate, 0);
            SetInitialPropertyValue(() => WriteBitrate, 0);
            SetInitialPropertyValue(() => VideoExportLocation, String.Empty);
            SetInitialPropertyValue(() => ProcessStartTime, DateTime.MinValue);
            SetInitialPropertyValue(() => VideoExportStartTime, DateTime.MinValue);
            SetInitialPropertyValue(() => VideoExportEndTime, DateTime.MinValue);
            SetInitialPropertyValue(() => VideoExportFormat, VideoExportFormatsType.H264);
            SetInitialPropertyValue(() => Status, ExportStatus.Scheduled);
            SetInitialPropertyValue(() => ErrorMessages, new ObservableCollection<ExportMessage>());
            SetInitialPropertyValue(() => WarningMessages, new ObservableCollection<ExportMessage>());
            SetInitialPropertyValue(() => ErrorsLabelString, String.Format(Strings.ThereAreErrorsMoreDetails, 0));
            SetInitialPropertyValue(() => WarningsLabelString, String.Format(Strings.ThereAreWarnings, 0));
            SetInitialPropertyValue(() => IsErrorsInExport, false);
            SetInitialPropertyValue(() => IsWarningsInExport, false);
            // Starts at TimeSpan.MinValue rather than null. UpdateDetails builds EndTime from the
            // previous RemainingTime before refreshing it, so on the first refresh
            // UtcNow.Add(TimeSpan.MinValue) falls before DateTime.MinValue and throws; the catch
            // there then sets EndTime to the current time.
            SetInitialPropertyValue(() => RemainingTime, new TimeSpan?(TimeSpan.MinValue));
            SetInitialPropertyValue(() => TimeZoneInfo, System.TimeZoneInfo.Local);
            #endregion

            // CanOpenDirectory is derived from Status and has no stored value. Raising its change
            // notification here lets bindings re-read it each time Status changes.
            GetPropertyMetadata(() => Status)
                .OnChanged(pvc =>
                {
                    OnPropertyChanged(() => CanOpenDirectory);
                });

            #region  Subscribing to messages from the export process

            // A statistics update means progress, bandwidths and remaining time may have changed,
            // so the whole snapshot is re-read from the process.
            broker.Subscribe<ExportProcessStatisticsUpdated>(
                this,
                InvocationModel.Default,
                (s, m) =>
                {
                    if (m.ExportProcess == exportProcess)
                    {
                        // Broker handlers may run off the UI thread, so the refresh is queued on
                        // the dispatcher at Background priority. The third argument is a guard
                        // that turns false once Dispose has run.
                        dispatcher.SafeAccessAsync(DispatcherPriority.Background,
                            () =>
                            {
                                UpdateDetails();
                            },
                            () => !disposed);
                    }
                });

            // Adds only the newly reported message rather than re-reading the process's whole
            // message list, so anything already shown keeps its position.
            broker.Subscribe<ExportProcessMessageAdded>(
                this,
                InvocationModel.Default,
                (s, m) => {
                    if (m.ExportProcess == exportProcess)
                    {
                        dispatcher.SafeAccessAsync(DispatcherPriority.Background,
                            () =>
                            {
                                // Only Warning and Error are handled. Any other message type adds
                                // nothing and changes no flag or label.
                                switch (m.Message.MessageType)
                                {
                                    case ExportMessageType.Warning:
                                        WarningMessages.Add(m.Message);
                                        IsWarningsInExport = true;
                                        // The label count is taken after the add. For example,
                                        // when a third warning arrives, Count is 3 and
                                        // ThereAreWarnings is formatted with 3.
                                        WarningsLabelString = String.Format(Strings.ThereAreWarnings, WarningMessages.Count);
                                        break;
                                    case ExportMessageType.Error:
                                        ErrorMessages.Add(m.Message);
                                        IsErrorsInExport = true;
                                        ErrorsLabelString = String.Format(Strings.ThereAreErrorsMoreDetails, ErrorMessages.Count);
                                        break;
                                }
                            },
                            () => !disposed);
                    }
                });

            // Handled the same way as a statistics update. UpdateDetails also sets Status, which
            // raises CanOpenDirectory through the handler registered above.
            broker.Subscribe<ExportProcessStatusChanged>(
                this,
                InvocationModel.Default,
                (s, m) => {
                    if (m.ExportProcess == exportProcess)
                    {
                        dispatcher.SafeAccessAsync(DispatcherPriority.Background,
                            () =>
                            {
                                UpdateDetails();
                            },
                            () => !disposed);
                    }
                });
            #endregion
        }
        #endregion

        /// <summary>
        /// This must run before the model shows any real data. Calling it again rebinds the model
        /// to another process, and later broker messages are then matched against the new one.
        /// </summary>
        public void Initialize(ExportProcess exportProcess)
        {
            this.exportProcess = exportProcess;
            TimeZoneInfo = System.TimeZoneInfo.Local;

            // Takes the name of the first key in Devices. When there are no devices,
            // FirstOrDefault returns null and the name becomes "unknown".
            var cam = exportProcess.Devices.Keys.FirstOrDefault();
            CameraName = cam != null ? cam.Name : "unknown";

            // Empties the collection instance that views may still be bound to, before a new
            // filtered collection replaces it.
            ErrorMessages.Clear();
            // Both collections are rebuilt from the process's current messages. The setters raise
            // change notifications, so bindings switch to the new instances. The flags and labels
            // are then computed from the new counts.
            ErrorMessages = new ObservableCollection<ExportMessage>(exportProcess.Messages.Where(msg => msg.MessageType == ExportMessageType.Error));
            ErrorsLabelString = String.Format(Strings.ThereAreErrorsMoreDetails, ErrorMessages.Count);
            IsErrorsInExport = ErrorMessages.Count > 0;
            WarningMessages = new ObservableCollection<ExportMessage>(exportProcess.Messages.Where(msg => msg.MessageType == ExportMessageType.Warning));
            WarningsLabelString = String.Format(Strings.ThereAreWarnings, WarningMessages.Count);
            IsWarningsInExport = WarningMessages.Count > 0;
            UpdateDetails();
        }

        /// <summary>
        /// Copies a full snapshot of the bound process into the properties and reads exportProcess
        /// without a null check. Order matters: EndTime uses the RemainingTime stored by the
        /// previous call, and RemainingTime is refreshed at the end.
        /// </summary>
        private void UpdateDetails()
        {
            VideoExportName = exportProcess.Name;
            ProgressExport = exportProcess.Statistics.Percentage;
            VideoExportBitrate = exportProcess.Statistics.AcquisitionBandwidth;
            WriteBitrate = exportProcess.Statistics.WriteBandwidth;
            VideoExportLocation = exportProcess.DestinationFolder;
            // Only values whose Kind is Utc go through SpecifyTimeZone with the stored
            // TimeZoneInfo. Local or Unspecified values are kept unchanged. The same rule is used
            // for the export start and stop times below.
            ProcessStartTime = exportProcess.Statistics.UtcStartTime.Kind == DateTimeKind.Utc
                ? exportProcess.Statistics.UtcStartTime.SpecifyTimeZone(TimeZoneInfo)
                : exportProcess.Statistics.UtcStartTime;

            VideoExportStartTime = exportProcess.StartTime.Kind == DateTimeKind.Utc
                ? exportProcess.StartTime.SpecifyTimeZone(TimeZoneInfo)
                : exportProcess.StartTime;

            VideoExportEndTime = exportProcess.StopTime.Kind == DateTimeKind.Utc
                ? exportProcess.StopTime.SpecifyTimeZone(TimeZoneInfo)
                : exportProcess.StopTime;

            // A null RemainingTime counts as zero, so EndTime becomes the current time. Adding an
            // extreme span can overflow DateTime, and the catch falls back to the current time.
            try
            {
                EndTime = DateTime.UtcNow.Add(RemainingTime ?? new TimeSpan()).SpecifyTimeZone(TimeZoneInfo);
            }
            catch (Exception)
            {
                EndTime = DateTime.UtcNow.SpecifyTimeZone(TimeZoneInfo);
            }

            // Converts the process's format type into the enum the view binds to, through an
            // extension method.
            VideoExportFormat = exportProcess.FormatType.ConvertToVideoExportFormatsType();

            Status = exportProcess.Status;

            // For a failed export, the remaining time is the retry wait, but only when it is zero
            // or more. A negative RetryingTime sets RemainingTime to null, and on the next refresh
            // EndTime then treats it as zero.
            if (exportProcess.Status == ExportStatus.Failed)
            {
                if (exportProcess.Statistics.RetryingTime >= TimeSpan.Zero)
                {
                    RemainingTime = exportProcess.Statistics.RetryingTime;
                }
                else
                {
                    RemainingTime = null;
                }
            }
            else
            {
                // For every status other than Failed, the process's own remaining-time estimate is
                // used as is, including null.
                RemainingTime = exportProcess.Statistics.RemainingTime;
            }
        }

        public bool CanClose
        {
            // Closing is always allowed, whatever the export status.
            get { return true; }
        }

        public void Close()
        {
            // Asks the hosting view to close this model through the broker. The model does not
            // dispose itself here.
            broker.Broadcast(new CloseViewRequest(this));
        }

        public bool CanOpenDirectory
        {
            // Opening the folder is disabled while the export is aborting or has been aborted. It
            // is allowed for every other status, including Failed.
            get { return Status != ExportStatus.Aborting && Status != ExportStatus.Aborted; }
        }

        /// <summary>
        /// Checks that the destination exists before starting a process. A missing folder and an
        /// exception thrown while launching both end in a message box, but only the exception is
        /// logged.
        /// </summary>
        public void OpenDirectory()
        {
            try
            {
                if (System.IO.Directory.Exists(VideoExportLocation))
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    // Starts Windows Explorer with the folder path as its argument, so the folder
                    // opens in a new Explorer window.
                    startInfo.FileName = "explorer.exe";
                    startInfo.Arguments = VideoExportLocation;
                    Process.Start(startInfo);

                }
                else
                {
                    // The message includes the missing path, so the user can see which location
                    // was expected.
                    string message = String.Format(Strings.ExportProcessCannotOpenOutputDirectoryBecauseDoesNotExists, VideoExportLocation);

                    this.broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(message, "", MessageBoxButton.OK, MessageBoxImage.Hand));
                }
            }
            catch (Exception ex)
            {
                string message = String.Format(Strings.ExportProcessCannotOpenOutputDirectory, VideoExportLocation);
                // Logs the exception with the same text the user sees, so the log entry matches
                // what was shown.
                log.Error(message, ex);
                this.broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(message, "", MessageBoxButton.OK, MessageBoxImage.Hand));
            }
        }

        /// <summary>
        /// The flag is set before the base class disposes its resources, so dispatcher actions
        /// already queued see it through their guard. Later calls leave the flag set and still
        /// reach base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
