/*
 * Runs one camera's export through setup, per-interval download tasks, progress aggregation,
 * retries and cleanup. Start queues CreateExportTasks on the thread pool, which validates the
 * destination, builds one ExportTask per recorded time range, compares the estimated size with
 * free space and starts the first task. Task status events drive exportTask_OnExportStatusChanged,
 * which chains the next Scheduled task and derives the process status. Creation failures retry on
 * a one-second timer; abort or failure hands the export folder to the directory cleaner, whose
 * stop event sets the final status.
 */
using log4net;
using Spark.Client.Sdk;
using Spark.DAL.Properties;
using Spark.Directory.Cleaner;
using Spark.Directory.Cleaner.Services;
using Spark.Interop.MediaData;
using Spark.Interop.MediaData.Services;
using Spark.Interop.MediaSources;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.CryptoService;
using Spark.Utils.Exceptions;
using Spark.Utils.Extensions;
using Spark.Utils.MVVM.Converters;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Topics.Radical.ComponentModel;
using Topics.Radical.Linq;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Spark.Cameras.Export
{
    /// <summary>
    /// Holds at most one ExportProcess for its whole lifetime, because Initialize refuses a second
    /// one and nothing here clears it. All progress, message and status events it raises are
    /// re-published versions of what its ExportTask children report, merged into process-level
    /// figures. Some of them fire on thread pool or timer threads, so subscribers must not assume
    /// the caller's thread.
    /// </summary>
    internal class InternalExportProcess : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(InternalExportProcess));
        private readonly IDownloadParametersFactory downloadParametersFactory;
        private readonly IDirectoryCleanerService directoryCleanerService;
        private readonly ISimmetricCryptoService cryptoService;
        private readonly IClientSdk clientSdk;
        /// <summary>
        /// Tasks in creation order, one per recorded time range per stream. They run strictly one
        /// after another: CreateExportTasks starts the first, and each later one is started by the
        /// status handler when its predecessor completes. The list is emptied by Initialize and by
        /// PrepareProcessForRetry, so a retry rebuilds every task from scratch.
        /// </summary>
        private List<ExportTask> exportTasks;
        /// <summary>
        /// The four folder paths are derived in CreateExportTasks from the destination folder, the
        /// format and the camera name, and are reset to empty by Initialize and
        /// PrepareProcessForRetry. exportFolder is the root that DeleteExportFolder removes, and
        /// exportCameraNameFolder is both the base of every task filename and the key used to close
        /// or unmount the media pipeline.
        /// </summary>
        private string exportFolder;
        private string exportFormatFolder;
        private string exportFormatDataFolder;
        private string exportCameraNameFolder;
        /// <summary>
        /// Set by GetExportDestinationFolderFreeSpace to the outermost destination folder that does
        /// not exist yet, or to the destination plus the export name when the destination already
        /// exists. Here it is only written into the debug message that confirms deletion.
        /// </summary>
        private string exportFirstFolderToBeCreated;
        /// <summary>
        /// Handle of the delete operation started by DeleteExportFolder. The cleaner's stop event
        /// is compared with it by reference, so stop events for operations this process did not
        /// start are ignored.
        /// </summary>
        private CleanOperation abortCleanOperation;
        /// <summary>
        /// Cancelled by CleanExportedContent so a player copy still in progress during finalisation
        /// stops early; a new source is created for each run by Initialize and disposed in Dispose.
        /// </summary>
        private CancellationTokenSource copyExportPlayerCancellationTokenSource;
        /// <summary>
        /// Sum of all task intervals, used as the denominator of the progress percentage; zero when
        /// no task has a positive interval, which keeps the percentage at 0.
        /// </summary>
        private TimeSpan totalExportDuration;
        /// <summary>
        /// Cumulative stream duration last reported by the running task. It is reset to zero
        /// whenever a new task starts, so per-task cumulative values can be turned into increments
        /// for the process total.
        /// </summary>
        private TimeSpan exportTaskLastStreamDuration;
        /// <summary>
        /// Remaining-time estimate for work that is not being reported live: player setup seconds
        /// plus the initial estimates of tasks not yet started. Each task's estimate is subtracted
        /// when that task starts, and the running task's live estimate is added on top in the
        /// statistics handler.
        /// </summary>
        private TimeSpan internalRemainingTime;
        /// <summary>
        /// Bytes expected to be written, accumulated while tasks are created and compared with the
        /// destination's free space before the first task starts.
        /// </summary>
        private ulong estimatedExportProcessTotalSize;
        private DirectoryFreeSpace destinationFolderFreeSpace;
        /// <summary>
        /// Ticks every second to publish elapsed time before any task has reported statistics; the
        /// first task statistics event stops it, and terminal statuses stop it too.
        /// </summary>
        private Timer initialElapsedTimeTimer;
        /// <summary>
        /// Set while the queued creation work runs, so Start throws instead of queueing a second
        /// creation for the same run.
        /// </summary>
        private bool areWeCreatingExportTasks;
        /// <summary>
        /// Counts down TaskRetryInterval in one-second ticks after a failed task creation and then
        /// calls Retry; it is enabled by PrepareProcessForRetry and disabled when the interval ends
        /// or when an abort happens with no tasks.
        /// </summary>
        private Timer retryAfterFailureTimer;
        /// <summary>
        /// UTC instant when the retry countdown began; the timer measures elapsed time against it.
        /// </summary>
        private DateTime retryAfterFailureStartTime;

        public event ExportStatusChangedDelegateHandle OnExportProcessStatusChanged;

        public event ExportStatisticsUpdatedDelegateHandle OnExportProcessStatisticsUpdated;

        /// <summary>
        /// Raised when the size estimate plus the reserved minimum exceeds free space. A handler
        /// sets AbortExport on the arguments to stop the export; leaving it false lets the export
        /// continue in InProgressWithWarnings.
        /// </summary>
        public event ExportNotEnoughFreeSpaceAvailableDelegateHandler OnExportNotEnoughFreeSpaceAvailable;

        public event ExportMessageDelegateHandle OnExportMessageAdded;

        private bool disposed;

        /// <summary>
        /// Subscribes to the cleaner's stop event for the object's whole lifetime, removed only in
        /// Dispose, and creates the SDK client once. Every per-run field gets a neutral value here
        /// and is reset again by Initialize, and both timers are created with a one-second period
        /// but left stopped.
        /// </summary>
        public InternalExportProcess(IDownloadParametersFactory downloadParametersFactory, IDirectoryCleanerService directoryCleanerService, ISimmetricCryptoService cryptoService, IClientSdkFactory clientSdkFactory)
        {
            this.downloadParametersFactory = downloadParametersFactory;

            this.directoryCleanerService = directoryCleanerService;
            this.directoryCleanerService.OnCleanOperationStopped += directoryCleanerService_OnCleanOperationStopped;

            this.cryptoService = cryptoService;

            this.clientSdk = clientSdkFactory.Create();

            this.ExportPlayerPath = string.Empty;
            this.ExportPlayerLibsPath = string.Empty;
            this.ExportProcess = null;
            this.exportTasks = new List<ExportTask>();
            this.exportFolder = string.Empty;
            this.exportFormatFolder = string.Empty;
            this.exportFormatDataFolder = string.Empty;
            this.exportCameraNameFolder = string.Empty;
            this.exportFirstFolderToBeCreated = string.Empty;
            this.abortCleanOperation = null;
            this.copyExportPlayerCancellationTokenSource = null;
            this.totalExportDuration = TimeSpan.Zero;
            this.exportTaskLastStreamDuration = TimeSpan.Zero;
            this.internalRemainingTime = TimeSpan.Zero;
            this.estimatedExportProcessTotalSize = 0;
            this.destinationFolderFreeSpace = DirectoryFreeSpace.Empty;
            this.initialElapsedTimeTimer = new Timer(1000);
            this.initialElapsedTimeTimer.Elapsed += InitialElapsedTimeTimer_OnElapsed;
            this.areWeCreatingExportTasks = false;
            this.retryAfterFailureTimer = new Timer(1000);
            this.retryAfterFailureTimer.Elapsed += retryAfterFailureTimer_Elapsed;
            this.retryAfterFailureStartTime = DateTime.MinValue;

            this.disposed = false;
        }

        /// <summary>
        /// Checks arguments before touching state: player folders are required and must exist only
        /// for the native format, where they are copied into the export at completion; other
        /// formats accept empty player paths. A second call throws InvalidOperationException once
        /// an ExportProcess exists, so each instance serves a single export.
        /// </summary>
        public void Initialize(ExportProcessParameters parameters, string exportPlayerPath, string exportPlayerLibsPath)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            if (parameters.FormatType == FormatsType.Spark)
            {
                if (string.IsNullOrWhiteSpace(exportPlayerPath))
                {
                    throw new ArgumentNullException("exportPlayerPath");
                }
                if (!System.IO.Directory.Exists(exportPlayerPath))
                {
                    var exportProcessCannotCreateProcessPlayerPathDoesNotExist = string.Format(Strings.ExportProcessCannotCreateProcessPlayerPathDoesNotExist, parameters.Name, exportPlayerPath);
                    log.Error(exportProcessCannotCreateProcessPlayerPathDoesNotExist);
                    throw new ArgumentException(exportProcessCannotCreateProcessPlayerPathDoesNotExist);
                }
                else if (string.IsNullOrWhiteSpace(exportPlayerLibsPath))
                {
                    throw new ArgumentNullException("exportPlayerLibsPath");
                }
                else if (!System.IO.Directory.Exists(exportPlayerLibsPath))
                {
                    var exportProcessCannotCreateProcessPlayerLibPathDoesNotExist = string.Format(Strings.ExportProcessCannotCreateProcessPlayerPathDoesNotExist, parameters.Name, exportPlayerLibsPath);
                    log.Error(exportProcessCannotCreateProcessPlayerLibPathDoesNotExist);
                    throw new ArgumentException(exportProcessCannotCreateProcessPlayerLibPathDoesNotExist);
                }
            }
            if (this.ExportProcess != null)
            {
                var exportProcessCannotCreateProcessAlreadyInitialized = string.Format(Strings.ExportProcessCannotCreateProcessAlreadyInitialized, parameters.Name);
                log.Error(exportProcessCannotCreateProcessAlreadyInitialized);
                throw new InvalidOperationException(exportProcessCannotCreateProcessAlreadyInitialized);
            }

            // Resets every per-run field and creates a fresh ExportProcess from the parameters; a
            // new cancellation source is made here because CleanExportedContent cancels it and a
            // cancelled source cannot be reused.
            this.ExportPlayerPath = exportPlayerPath;
            this.ExportPlayerLibsPath = exportPlayerLibsPath;
            this.ExportProcess = new ExportProcess(parameters);
            this.IsInCriticalPerformances = false;
            this.exportTasks.Clear();
            this.exportFolder = string.Empty;
            this.exportFormatFolder = string.Empty;
            this.exportFormatDataFolder = string.Empty;
            this.exportCameraNameFolder = string.Empty;
            this.exportFirstFolderToBeCreated = string.Empty;
            this.copyExportPlayerCancellationTokenSource = new CancellationTokenSource();
            this.abortCleanOperation = null;
            this.totalExportDuration = TimeSpan.Zero;
            this.exportTaskLastStreamDuration = TimeSpan.Zero;
            this.internalRemainingTime = TimeSpan.Zero;
            this.estimatedExportProcessTotalSize = 0;
            this.destinationFolderFreeSpace = DirectoryFreeSpace.Empty;
            this.areWeCreatingExportTasks = false;
            this.retryAfterFailureStartTime = DateTime.MinValue;
        }

        public string ExportPlayerPath { get; private set; }

        public string ExportPlayerLibsPath { get; private set; }

        public ExportProcess ExportProcess { get; private set; }

        public bool IsInCriticalPerformances { get; private set; }

        /// <summary>
        /// Accepted only from Scheduled or Retrying and while no creation work is queued. It stamps
        /// the UTC start time, starts the elapsed-time timer and moves to InProgress before
        /// queueing CreateExportTasks, so the method returns at once and later setup failures reach
        /// callers as status changes and messages rather than exceptions.
        /// </summary>
        public void Start()
        {
            try
            {
                if (this.ExportProcess != null)
                {
                    if ((!areWeCreatingExportTasks && (this.ExportProcess.Status == ExportStatus.Scheduled || this.ExportProcess.Status == ExportStatus.Retrying)))
                    {
                        this.ExportProcess.Statistics.UtcStartTime = DateTime.UtcNow;

                        this.initialElapsedTimeTimer.Start();

                        this.SetStatus(ExportStatus.InProgress);
                        CreateExportTasks();
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format(Strings.ExportProcessCannotStartBecauseAlreadyStarted, this.ExportProcess.Parameters.Name, this.GetDeviceName()));
                    }
                }
                else
                {
                    throw new NotInitException(Strings.ExportProcessCannotStartBecauseNotInit);
                }
            }
            catch (Exception ex)
            {
                // Any exception here after initialisation, including the already-started guard
                // above, is reported to listeners, marks the process Failed and is rethrown to the
                // caller.
                if (this.ExportProcess == null)
                {
                    throw;
                }
                var exportProcessStartFailed = string.Format(Strings.ExportProcessStartFailed, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                this.NotifyExportMessageAndLog(exportProcessStartFailed, ExportMessageType.Error, ex);
                this.SetStatus(ExportStatus.Failed, ex);
                throw;
            }
        }

        /// <summary>
        /// Reacts according to the current status. Where tasks exist, abort is requested from each
        /// of them and the final Aborted status is reached later through the task status handler
        /// and the cleaner; otherwise the written output is deleted directly. Any exception marks
        /// the process AbortFailed and is rethrown.
        /// </summary>
        public void Abort()
        {
            try
            {
                if (this.ExportProcess != null)
                {
                    switch (this.ExportProcess.Status)
                    {
                        // In these states no task is running and no cleanup is started here, so
                        // the status moves straight to Aborted.
                        case ExportStatus.Scheduled:
                        case ExportStatus.Failed:
                            {
                                this.SetStatus(ExportStatus.Aborted);
                                break;
                            }

                        case ExportStatus.Retrying:
                        case ExportStatus.InProgress:
                        case ExportStatus.InProgressWithWarnings:
                            {
                                // Every task receives the abort request even when an earlier one
                                // throws; their exceptions are collected and rethrown together as
                                // an AggregateException, which the outer catch turns into
                                // AbortFailed.
                                if (exportTasks.Count > 0)
                                {
                                    this.SetStatus(ExportStatus.Aborting);
                                    List<Exception> exceptions = new List<Exception>();
                                    this.exportTasks.ForEach(expTask =>
                                    {
                                        try
                                        {
                                            expTask.Abort();
                                        }
                                        catch (Exception ex)
                                        {
                                            exceptions.Add(ex);
                                        }
                                    });
                                    if (exceptions.Count > 0)
                                    {
                                        throw new AggregateException(exceptions);
                                    }
                                }
                                else
                                {
                                    // No tasks means creation failed and a retry countdown may be
                                    // running; disabling it first keeps the timer from calling
                                    // Retry during the abort, then whatever was written is handed
                                    // to the cleaner.
                                    this.retryAfterFailureTimer.Enabled = false;

                                    this.SetStatus(ExportStatus.Aborting);
                                    this.CleanExportedContent();
                                }
                                break;
                            }

                        // Finished output is deleted on abort; Aborted or AbortFailed is set later
                        // by the cleaner's stop event or directly by DeleteExportFolder when there
                        // is nothing to delete.
                        case ExportStatus.Completed:
                        case ExportStatus.CompletedWithWarnings:
                            {
                                this.SetStatus(ExportStatus.Aborting);
                                this.CleanExportedContent();
                                break;
                            }
                    }
                }
                else
                {
                    throw new NotInitException(Strings.ExportProcessCannotStartBecauseNotInit);
                }
            }
            catch (Exception ex)
            {
                if (this.ExportProcess == null)
                {
                    throw;
                }
                var exportProcessAbortFailed = string.Format(Strings.ExportProcessAbortFailed, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                this.NotifyExportMessageAndLog(exportProcessAbortFailed, ExportMessageType.Error, ex);
                this.SetStatus(ExportStatus.AbortFailed, ex);
                throw;
            }
        }

        /// <summary>
        /// Called from the retry timer after the countdown. It logs a warning with the current
        /// RetryAttempt, then reruns Start from the Retrying status. An InvalidOperationException
        /// from Start is only logged here; any other error is reported, marks the process Failed
        /// and is rethrown.
        /// </summary>
        public void Retry()
        {
            try
            {
                if (this.ExportProcess != null)
                {
                    var exportProcessRetryMessage = string.Format(Strings.ExportProcessStartRetrying, this.ExportProcess.Parameters.Name, this.GetDeviceName(), this.ExportProcess.Statistics.RetryAttempt);
                    this.NotifyExportMessageAndLog(exportProcessRetryMessage, ExportMessageType.Warning);

                    this.Start();
                }
                else
                {
                    throw new NotInitException(Strings.ExportProcessCannotStartBecauseNotInit);
                }
            }
            catch (InvalidOperationException ioex)
            {
                log.WarnFormat("{0}. {1}", ioex.Message, ioex);
            }
            catch (Exception ex)
            {
                var exportProcessRetryFailed = string.Format(Strings.ExportProcessRetryFailed, this.ExportProcess.Parameters.Name, this.GetDeviceName(), this.ExportProcess.Statistics.RetryAttempt);
                this.NotifyExportMessageAndLog(exportProcessRetryFailed, ExportMessageType.Error, ex);
                this.SetStatus(ExportStatus.Failed, ex);
                throw;
            }
        }

        /// <summary>
        /// Does all slow setup on a thread pool thread. Every early exit inside the work item
        /// reports a message, sets a status and clears areWeCreatingExportTasks, so Start can be
        /// accepted again on the next retry.
        /// </summary>
        private void CreateExportTasks()
        {
            if (this.ExportProcess.Parameters != null)
            {
                areWeCreatingExportTasks = true;

                _ = ThreadPool.QueueUserWorkItem(o =>
                {
                    // Destinations starting with two backslashes are UNC paths with no drive
                    // letter, so the drive check is skipped for them. A local drive must be ready
                    // and not a CD-ROM; an exception while reading the drive information is
                    // treated the same as an unsupported drive.
                    if (!this.ExportProcess.Parameters.DestinationFolder.StartsWith("\\\\"))
                    {
                        try
                        {
                            var driveInfo = this.ExportProcess.DestinationDriveInfo;
                            if (!driveInfo.IsReady || (driveInfo.DriveType == DriveType.CDRom))
                            {
                                this.NotifyExportMessageAndLog(Strings.ExportProcessTheSelectedPathIsIntoAnUnsupportedDrive, ExportMessageType.Error);
                                this.SetStatus(ExportStatus.Failed);
                                areWeCreatingExportTasks = false;
                                return;
                            }
                        }
                        catch (Exception)
                        {
                            this.NotifyExportMessageAndLog(Strings.ExportProcessTheSelectedPathIsIntoAnUnsupportedDrive, ExportMessageType.Error);
                            this.SetStatus(ExportStatus.Failed);
                            areWeCreatingExportTasks = false;
                            return;
                        }
                    }

                    var device = this.GetDevice();

                    var recordedStreams = this.GetRecordedStreams(device);

                    // The longest path the chosen format will produce for this camera and its
                    // streams must fit the allowed length; on failure the message reports the
                    // maximum length computed for the same format, device and streams.
                    if (!ExportProcessUtility.IsExportFolderTotalLengthValid(this.ExportProcess.Parameters.DestinationFolder, string.Empty, this.ExportProcess.Parameters.FormatType, device, this.GetRecordedStreams(device)))
                    {
                        var maxExportPathAndNameLength = ExportProcessUtility.CalculateMaxExportPathAndNameLength(this.ExportProcess.Parameters.FormatType, device, recordedStreams);
                        var exportProcessTheSelectedPathIsTooLong = string.Format(Strings.ExportProcessTheSelectedPathIsTooLong, maxExportPathAndNameLength);
                        this.NotifyExportMessageAndLog(exportProcessTheSelectedPathIsTooLong, ExportMessageType.Error);
                        this.SetStatus(ExportStatus.Failed);
                        areWeCreatingExportTasks = false;
                        return;
                    }

                    // Folder paths are fixed before any task is created, because every task
                    // filename starts from exportCameraNameFolder and cleanup later deletes
                    // exportFolder.
                    this.exportFolder = ExportProcessUtility.GetExportMainFolder(this.ExportProcess.Parameters.DestinationFolder, string.Empty);
                    this.exportFormatFolder = ExportProcessUtility.GetExportFormatFolder(this.ExportProcess.Parameters.DestinationFolder, string.Empty, this.ExportProcess.Parameters.FormatType);
                    this.exportFormatDataFolder = ExportProcessUtility.GetExportFormatDataFolder(this.ExportProcess.Parameters.DestinationFolder, string.Empty, this.ExportProcess.Parameters.FormatType);
                    this.exportCameraNameFolder = ExportProcessUtility.GetExportCameraNameFolder(this.ExportProcess.Parameters.DestinationFolder, string.Empty, this.ExportProcess.Parameters.FormatType, this.GetDeviceName());

                    // For the native format the player folders are checked before any download so
                    // a missing or empty player fails the export early. The libs folder size and
                    // two fixed byte allowances are added to the size estimate, and setup time is
                    // added to the remaining time: 10 seconds on removable or network drives, 5
                    // seconds otherwise or when drive information is unavailable.
                    if (this.ExportProcess.Parameters.FormatType == FormatsType.Spark)
                    {
                        try
                        {
                            var exportPlayerFilesDirInfo = new DirectoryInfo(this.ExportPlayerPath);
                            this.EnsureThatExportPlayerFilesExist(exportPlayerFilesDirInfo);

                            var libsDirInfo = new DirectoryInfo(this.ExportPlayerLibsPath);
                            this.EnsureThatExportPlayerLibsFolderExistsAndItsNotEmpty(libsDirInfo);

                            this.estimatedExportProcessTotalSize += (ulong)libsDirInfo.GetTotalSize(true);
                            this.estimatedExportProcessTotalSize += 51200UL;
                            this.estimatedExportProcessTotalSize += 10240UL;

                            this.internalRemainingTime += ((this.ExportProcess.DestinationDriveInfo != null) &&
                                ((this.ExportProcess.DestinationDriveInfo.DriveType == DriveType.Removable || this.ExportProcess.DestinationDriveInfo.DriveType == DriveType.Network))) ? TimeSpan.FromSeconds(10) : TimeSpan.FromSeconds(5);
                        }
                        catch (Exception ex)
                        {
                            var exportProcessFailedToSetupExportPlayerFiles = string.Format(Strings.ExportProcessErrorWhileCreatingExportTasksExportPlayerFilesIssue, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                            this.NotifyExportMessageAndLog(exportProcessFailedToSetupExportPlayerFiles, ExportMessageType.Error, ex);
                            this.SetStatus(ExportStatus.Failed);
                            areWeCreatingExportTasks = false;
                            return;
                        }
                    }

                    // Streams are processed in the order given by the parameters, and each stream
                    // can add several tasks, one per recorded time range.
                    recordedStreams.ForEach(recordedStream =>
                    {
                        if (this.ExportProcess.Status == ExportStatus.Failed || this.ExportProcess.Status == ExportStatus.Retrying)
                        {
                            return;
                        }
                        try
                        {
                            CreateExportTasksForRecordedStream(device, recordedStream);
                        }
                        catch (Exception ex)
                        {
                            // A creation error schedules a whole-process retry while RetryAttempt
                            // is still below TaskRetryAttemptsOnFailure; with zero allowed
                            // attempts, or once attempts are used up, the process fails. Example
                            // with 3 attempts allowed: failures while RetryAttempt is 0, 1 or 2
                            // retry, and a failure at 3 fails the export.
                            if (this.ExportProcess.Parameters.TaskRetryAttemptsOnFailure > 0)
                            {
                                if (this.ExportProcess.Statistics.RetryAttempt < this.ExportProcess.Parameters.TaskRetryAttemptsOnFailure)
                                {
                                    // The first failure uses a message without an attempt number;
                                    // later failures include the current RetryAttempt.
                                    if (this.ExportProcess.Statistics.RetryAttempt == 0)
                                    {
                                        var exportProcessFailedToStartATaskFirstAttempt = string.Format(Strings.ExportProcessErrorWhileCreatingExportTasksForQuality, this.ExportProcess.Parameters.Name, this.GetDeviceName(), recordedStream.Name);
                                        this.NotifyExportMessageAndLog(exportProcessFailedToStartATaskFirstAttempt, ExportMessageType.Warning, ex);
                                    }
                                    else
                                    {
                                        var exportProcessFailedToStartATaskAttempt = string.Format(Strings.ExportProcessErrorWhileCreatingExportTasksForQualityAttempt, this.ExportProcess.Parameters.Name, this.GetDeviceName(), recordedStream.Name, this.ExportProcess.Statistics.RetryAttempt);
                                        this.NotifyExportMessageAndLog(exportProcessFailedToStartATaskAttempt, ExportMessageType.Warning, ex);
                                    }

                                    this.SetStatus(ExportStatus.Retrying);
                                    this.PrepareProcessForRetry();
                                    areWeCreatingExportTasks = false;
                                    return;
                                }
                                else
                                {
                                    var exportProcessFailedToStartATaskAfterAllAttempts = string.Format(Strings.ExportProcessFailedAfterAllAttempts, this.ExportProcess.Parameters.Name, this.GetDeviceName(), this.ExportProcess.Statistics.RetryAttempt);
                                    this.NotifyExportMessageAndLog(exportProcessFailedToStartATaskAfterAllAttempts, ExportMessageType.Error, ex);
                                    this.SetStatus(ExportStatus.Failed);
                                    areWeCreatingExportTasks = false;
                                    return;
                                }
                            }
                            else
                            {
                                var exportProcessFailedToStartATask = string.Format(Strings.ExportProcessErrorWhileCreatingExportTasksForQuality, this.ExportProcess.Parameters.Name, this.GetDeviceName(), recordedStream.Name);
                                this.NotifyExportMessageAndLog(exportProcessFailedToStartATask, ExportMessageType.Error, ex);
                                this.SetStatus(ExportStatus.Failed);
                                areWeCreatingExportTasks = false;
                                return;
                            }
                        }
                    });

                    if (this.ExportProcess.Status == ExportStatus.Failed || this.ExportProcess.Status == ExportStatus.Retrying)
                    {
                        return;
                    }
                    log.InfoFormat(Strings.ExportProcessStarting, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                    // Tasks exist only if at least one stream reported recordings inside the
                    // requested interval; with none, the process fails and the message carries the
                    // requested start and stop times.
                    if (this.exportTasks.Count > 0)
                    {
                        if (this.ExportProcess.Parameters.FormatType == FormatsType.Spark)
                        {
                            // Saving export data, Spark Export Player size estimation
                            var dirInfo = new DirectoryInfo(this.ExportPlayerPath);
                            this.estimatedExportProcessTotalSize += Convert.ToUInt64(dirInfo.GetTotalSize(false));
                        }
                        // The minimum free bytes from settings is pushed into every task's format
                        // parameters and also reserved in the check below. Example: estimate 8 GB,
                        // reserve 1 GB, free 8.5 GB gives 9 GB above 8.5 GB, so listeners are
                        // warned and asked whether to abort.
                        var exportMinFreeByteToLeaveOnDisk = Settings.Default.ExportMinFreeBytesToLeaveOnDisk;
                        this.exportTasks.ForEach(et => et.Parameters.DownloadParameters.FormatParameters.MinFreeBytesToLeaveOnDisk = exportMinFreeByteToLeaveOnDisk);
                        this.destinationFolderFreeSpace = this.GetExportDestinationFolderFreeSpace();
                        if ((this.estimatedExportProcessTotalSize + exportMinFreeByteToLeaveOnDisk) > this.destinationFolderFreeSpace.FreeBytesAvailable)
                        {
                            // The three byte counts are converted to readable units with the
                            // invariant culture only for the user message; the event arguments
                            // below carry the raw byte values.
                            var bytesToNearestMeasureUnitConverter = new BytesToNearestMeasureUnitConverter();
                            var freeBytesAvailable = bytesToNearestMeasureUnitConverter.Convert(this.destinationFolderFreeSpace.FreeBytesAvailable, null, null, System.Globalization.CultureInfo.InvariantCulture);
                            var necessaryFreeBytes = bytesToNearestMeasureUnitConverter.Convert(this.estimatedExportProcessTotalSize, null, null, System.Globalization.CultureInfo.InvariantCulture);
                            var minFreeBytesToLeaveOnDisk = bytesToNearestMeasureUnitConverter.Convert(exportMinFreeByteToLeaveOnDisk, null, null, System.Globalization.CultureInfo.InvariantCulture);
                            var exportProcessLessFreeSpaceAvailable = string.Format(Strings.ExportProcessLessFreeSpaceAvailable, this.ExportProcess.Parameters.Name, this.GetDeviceName(),
                                                                    this.ExportProcess.Parameters.DestinationFolder, freeBytesAvailable, necessaryFreeBytes, minFreeBytesToLeaveOnDisk);
                            this.NotifyExportMessageAndLog(exportProcessLessFreeSpaceAvailable, ExportMessageType.Warning);
                            var onExportNotEnoughFreeSpaceAvailableArgs = new ExportNotEnoughFreeSpaceAvailableArgs(this.estimatedExportProcessTotalSize, exportMinFreeByteToLeaveOnDisk,
                                this.destinationFolderFreeSpace.FreeBytesAvailable, false);
                            this.FireOnExportNotEnoughFreeSpaceAvailable(onExportNotEnoughFreeSpaceAvailableArgs);
                            if (onExportNotEnoughFreeSpaceAvailableArgs.AbortExport)
                            {
                                var exportProcessLessFreeSpaceAvailableAbortProcess = string.Format(Strings.ExportProcessLessFreeSpaceAvailableAbortProcess, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                                this.NotifyExportMessageAndLog(exportProcessLessFreeSpaceAvailableAbortProcess, ExportMessageType.Warning);
                                this.SetStatus(ExportStatus.Aborted);
                                return;
                            }
                            else
                            {
                                var exportProcessLessFreeSpaceAvailableContinueAnyway = string.Format(Strings.ExportProcessLessFreeSpaceAvailableContinueAnyway, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                                this.NotifyExportMessageAndLog(exportProcessLessFreeSpaceAvailableContinueAnyway, ExportMessageType.Warning);
                                this.SetStatus(ExportStatus.InProgressWithWarnings);
                            }
                        }

                        // Only the first task is started here; the rest start one by one from the
                        // status handler. Its initial remaining-time estimate leaves
                        // internalRemainingTime because the running task now reports that part
                        // live.
                        this.exportTaskLastStreamDuration = TimeSpan.Zero;
                        this.internalRemainingTime -= this.exportTasks[0].Statistics.RemainingTime.HasValue ? this.exportTasks[0].Statistics.RemainingTime.Value : TimeSpan.Zero;
                        StartExportTask(this.exportTasks[0]);
                    }
                    else
                    {
                        var exportProcessNoRecordingsFound = string.Format(Strings.ExportProcessErrorNoRecordingsFoundIntoTheTimeInterval,
                                this.ExportProcess.Parameters.Name, this.GetDeviceName(),
                                this.ExportProcess.Parameters.StartTime.ToString(Strings.DateTimeAccurateDebugStringFormat),
                                this.ExportProcess.Parameters.StopTime.ToString(Strings.DateTimeAccurateDebugStringFormat));
                        this.NotifyExportMessageAndLog(exportProcessNoRecordingsFound, ExportMessageType.Error);
                        this.SetStatus(ExportStatus.Failed);
                    }

                    areWeCreatingExportTasks = false;
                });
            }
            else
            {
                // Reached only when the process has no parameters at all; nothing is queued and
                // the process fails immediately on the caller's thread.
                var exportProcessErrorWhileCreatingExportTasks = string.Format(Strings.ExportProcessErrorWhileCreatingExportTasks,
                    this.ExportProcess.Parameters.Name, this.GetDeviceName());
                this.NotifyExportMessageAndLog(exportProcessErrorWhileCreatingExportTasks, ExportMessageType.Error);
                this.SetStatus(ExportStatus.Failed);
            }
        }

        /// <summary>
        /// Blocks on the stream's timestamp query for the requested interval. If the command was
        /// not sent, no answer came back or no ranges were returned, the stream silently adds no
        /// tasks; otherwise each returned range becomes one task clipped to the interval.
        /// </summary>
        private void CreateExportTasksForRecordedStream(IDevice device, IRecordedStream recordedStream)
        {
            var getRecordingTimestampsTask = recordedStream.GetRecordingTimestamps(this.ExportProcess.Parameters.StartTime, this.ExportProcess.Parameters.StopTime, TimeSpan.Zero);
            getRecordingTimestampsTask.Wait();
            if (!getRecordingTimestampsTask.Result.CommandSent || !getRecordingTimestampsTask.Result.AnswerReceived)
            {
                return;
            }
            if (getRecordingTimestampsTask.Result.Timestamps.None())
            {
                return;
            }

            getRecordingTimestampsTask.Result.Timestamps.ForEach(tr => CreateExportTaskParametersForTimeRange(
                    device,
                    recordedStream,
                    tr,
                    this.ExportProcess.Parameters.StartTime,
                    this.ExportProcess.Parameters.StopTime)
            );
        }

        /// <summary>
        /// Builds, registers and accounts for one task covering a single recorded range. The task
        /// inherits overlay and retry settings from the process parameters, gets a fresh Guid as
        /// its id and writes under the camera folder with a format-specific filename; its size,
        /// duration and remaining-time estimates are added to the process totals.
        /// </summary>
        private void CreateExportTaskParametersForTimeRange(IDevice device, IRecordedStream recordedStream, TimeRange timeRange, DateTime startTime, DateTime stopTime)
        {
            var exportTaskParameters = new ExportTaskParameters()
            {
                ExportProcessName = this.ExportProcess.Name,
                TaskId = Guid.NewGuid().ToString(),
                Device = device,
                RecordedStream = recordedStream,
                EnableVideoOverlay = this.ExportProcess.Parameters.EnableVideoOverlay,
                RetryAttemptsOnFailure = this.ExportProcess.Parameters.TaskRetryAttemptsOnFailure,
                RetryInterval = this.ExportProcess.Parameters.TaskRetryInterval,
                DestinationDriveInfo = this.ExportProcess.DestinationDriveInfo
            };

            // The task interval is the overlap of the recorded range and the requested interval.
            // Example: request 10:00 to 11:00 and range 09:30 to 10:20 give a task from 10:00 to
            // 10:20.
            if (startTime < timeRange.StartTimeUTC)
            {
                exportTaskParameters.StartTime = timeRange.StartTimeUTC;
            }
            else
            {
                exportTaskParameters.StartTime = startTime;
            }
            if (stopTime > timeRange.StopTimeUTC)
            {
                exportTaskParameters.StopTime = timeRange.StopTimeUTC;
            }
            else
            {
                exportTaskParameters.StopTime = stopTime;
            }

            // Defaults used by the native format: the configured native codec and one video
            // encoder; filename starts as the camera folder itself.
            var videoEncoderCodec = Settings.Default.ExportSparkFormatVideoEncoderCodecId;
            var singleImageFileNamePattern = Settings.Default.ExportStillFramesImageFilesFormatFilenamePattern;
            var videoEncodersNumber = (byte)1;
            var filename = this.exportCameraNameFolder;
            switch (this.ExportProcess.Parameters.FormatType)
            {
                // For still frames, %z in the image name pattern becomes the local UTC offset at
                // the task's start time. The hh\.mm format prints the absolute value of the
                // offset, so the sign comes from the chosen prefix: +02:00 gives UTC+02.00 and
                // -05:00 gives UTC-05.00. Images go under a subfolder named after the stream.
                case FormatsType.SparkSingleImageFiles:
                    {
                        videoEncoderCodec = Settings.Default.ExportStillFramesVideoEncoderCodecId;
                        singleImageFileNamePattern = Settings.Default.ExportStillFramesImageFilesFormatFilenamePattern;
                        if (singleImageFileNamePattern.Contains("%z"))
                        {
                            var tz = TimeZoneInfo.Local;

                            var exportTaskLocalDateTime = TimeZoneInfo.ConvertTimeFromUtc(exportTaskParameters.StartTime, tz);
                            var utcOffset = TimeZoneInfo.Local.GetUtcOffset(exportTaskLocalDateTime);
                            var utcOffsetPlusFormat = string.Empty;
                            if (utcOffset.Ticks >= 0)
                            {
                                utcOffsetPlusFormat = "UTC+{0}";
                            }
                            else
                            {
                                utcOffsetPlusFormat = "UTC-{0}";
                            }
                            var utcOffsetFormatted = string.Format(utcOffsetPlusFormat, utcOffset.ToString(@"hh\.mm"));

                            singleImageFileNamePattern = singleImageFileNamePattern.Replace("%z", utcOffsetFormatted);
                        }
                        filename = Path.Combine(filename, recordedStream.Name);
                        break;
                    }

                // Standard containers use the configured encoder only when overlay is enabled;
                // without overlay the Copy codec is used. The file is named
                // stream_start_stop_offset.extension, with start and stop formatted as
                // yyyyMMddHHmmss from the task's UTC values and the offset read for the current
                // local time with the same UTC+/UTC- rule as above.
                case FormatsType.QuicktimeMov:
                case FormatsType.AVIFour:
                case FormatsType.MP4:
                case FormatsType.AVIOne:
                    {
                        videoEncoderCodec = Settings.Default.ExportStandardFormatVideoEncoderCodecId;
                        if (!this.ExportProcess.Parameters.EnableVideoOverlay)
                        {
                            videoEncoderCodec = VideoCodecIds.Copy;
                        }

                        var utcOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
                        var utcOffsetPlusFormat = string.Empty;
                        if (utcOffset.Ticks >= 0)
                        {
                            utcOffsetPlusFormat = "UTC+{0}";
                        }
                        else
                        {
                            utcOffsetPlusFormat = "UTC-{0}";
                        }
                        var utcOffsetFormatted = string.Format(utcOffsetPlusFormat, utcOffset.ToString(@"hh\.mm"));

                        var exportFileName = $"{recordedStream.Name}_{exportTaskParameters.StartTime:yyyyMMddHHmmss}_{exportTaskParameters.StopTime:yyyyMMddHHmmss}_{utcOffsetFormatted}.{FormatsTypeUtils.FFmpegFormatType2Extension(this.ExportProcess.Parameters.FormatType)}";
                        filename = Path.Combine(filename, exportFileName);
                        break;
                    }

                case FormatsType.Spark:
                    break;

                // Any format type not listed above is rejected with ArgumentException, which the
                // per-stream handler in CreateExportTasks turns into a retry or a failure.
                default:
                    throw new ArgumentException("", "this.ExportProcess.Parameters.FormatType");
            }

            // Still frames add one more folder per recorded range, named from the range's UTC
            // start down to milliseconds, so images from different ranges never share a folder.
            if (this.ExportProcess.Parameters.FormatType == FormatsType.SparkSingleImageFiles)
            {
                filename = Path.Combine(filename, timeRange.StartTimeUTC.ToString("yyyyMMdd_HHmmssfff"));
            }

            #region Download parameters
            // The factory picks the concrete parameter types from the format and codec; the type
            // tests below then fill members that only those concrete types have.
            exportTaskParameters.DownloadParameters = downloadParametersFactory.Create(this.ExportProcess.Parameters.FormatType, videoEncoderCodec);
            exportTaskParameters.DownloadParameters.VideoEncoderParameters.VideoEncodersNumber = videoEncodersNumber;
            exportTaskParameters.DownloadParameters.FormatParameters.Filename = filename;
            if (exportTaskParameters.DownloadParameters.FormatParameters is SparkSingleImageFilesFormatParameters sparkSingleImageFilesFormatParameters)
            {
                sparkSingleImageFilesFormatParameters.MaxNumberOfFilesPerFolder = Settings.Default.ExportStillFramesMaxFilesPerDirectory;
                sparkSingleImageFilesFormatParameters.SingleImageFilenamePattern = singleImageFileNamePattern;
            }
            if (exportTaskParameters.DownloadParameters.FormatParameters is SparkArchiveFormatParameters sparkArchiveFormatParameters)
            {
                sparkArchiveFormatParameters.DisableRolling = true; // Export data must be continuous among the time interval.
            }

            // Overlay and encoder settings apply only to the four standard containers. When
            // overlay is on it receives the camera name, text format, alignment, font and
            // time-zone data: the base UTC offset plus the daylight saving offset and changes that
            // fall between task start and stop.
            if (this.ExportProcess.Parameters.FormatType == FormatsType.QuicktimeMov || this.ExportProcess.Parameters.FormatType == FormatsType.AVIOne ||
                this.ExportProcess.Parameters.FormatType == FormatsType.MP4 || this.ExportProcess.Parameters.FormatType == FormatsType.AVIFour)
            {
                exportTaskParameters.DownloadParameters.VideoOverlayParameters.TextOverlayEnabled = exportTaskParameters.EnableVideoOverlay;
                if (exportTaskParameters.EnableVideoOverlay)
                {
                    exportTaskParameters.DownloadParameters.VideoOverlayParameters.CameraName = this.GetDeviceName();
                    exportTaskParameters.DownloadParameters.VideoOverlayParameters.DateTimeStringFormat = Settings.Default.BlitterDateTimeStringFormat;
                    exportTaskParameters.DownloadParameters.VideoOverlayParameters.TextOverlayAlignment = Settings.Default.BlitterTextOverlayAlignment;
                    exportTaskParameters.DownloadParameters.VideoOverlayParameters.FontCachePath = this.ExportProcess.Parameters.BlittingFontCachePath;
                    exportTaskParameters.DownloadParameters.VideoOverlayParameters.FontName = Settings.Default.BlitterFont;
                    var tz = TimeZoneInfo.Local;
                    var changes = tz.GetDaylightChanges(exportTaskParameters.StartTime, exportTaskParameters.StopTime);
                    exportTaskParameters.DownloadParameters.VideoOverlayParameters.UtcOffSet = tz.BaseUtcOffset;
                    exportTaskParameters.DownloadParameters.VideoOverlayParameters.DayLightSavingTimeOffSet = changes.DayLightSavingTimeOffSet;
                    exportTaskParameters.DownloadParameters.VideoOverlayParameters.DaylightSavingTimeChanges = changes.DaylightSavingTimeChanges;
                }

                // Both encoder types get zero output width, height and frame rate and an Unknown
                // pixel format; H.264 additionally gets quality, GOP size, preset and CRF from
                // settings.
                if (exportTaskParameters.DownloadParameters.VideoEncoderParameters is CopyVideoEncoderParameters copyVideoEncoderParameters)
                {
                    copyVideoEncoderParameters.OutputWidth = 0;
                    copyVideoEncoderParameters.OutputHeight = 0;
                    copyVideoEncoderParameters.OutputPixelFormat = PixelFormats.Unknown;
                    copyVideoEncoderParameters.OutputFps = 0.0;
                }
                else if (exportTaskParameters.DownloadParameters.VideoEncoderParameters is H264VideoEncoderParameters x264VideoEncoderParameters)
                {
                    x264VideoEncoderParameters.OutputWidth = 0;
                    x264VideoEncoderParameters.OutputHeight = 0;
                    x264VideoEncoderParameters.Quality = Settings.Default.ExportStandardFormatVideoEncoderQuality;
                    x264VideoEncoderParameters.OutputPixelFormat = PixelFormats.Unknown;
                    x264VideoEncoderParameters.GopSize = Settings.Default.ExportStandardFormatVideoEncoderLowQualityGop;
                    x264VideoEncoderParameters.OutputFps = 0.0;
                    x264VideoEncoderParameters.H264Preset = Settings.Default.ExportStandardFormatVideoEncoderH264Preset;
                    x264VideoEncoderParameters.Crf = Settings.Default.ExportStandardFormatVideoEncoderH264CRF;
                }
            }
            #endregion

            // A failure while looking up the source codec is rethrown as ArgumentException so it
            // reaches the per-stream error handling in CreateExportTasks like any other creation
            // error.
            VideoCodecIds sourceVideoCodecID = 0;
            try
            {
                sourceVideoCodecID = this.GetRecordedStreamVideoCodecId(recordedStream);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("", "recording.Video", ex);
            }
            this.estimatedExportProcessTotalSize += this.EstimateRecordingExportSize(
                recordedStream,
                exportTaskParameters.StartTime,
                exportTaskParameters.StopTime,
                sourceVideoCodecID,
                exportTaskParameters.DownloadParameters.VideoEncoderParameters.CodecId);

            // The task is initialised against this process, wired to its handlers and appended, so
            // its position in the list decides when FindNextExportTaskToStart picks it.
            var exportTask = new ExportTask();
            exportTask.Initialize(this.ExportProcess, exportTaskParameters);
            this.AttachExportTaskEventHandlers(exportTask);
            this.exportTasks.Add(exportTask);

            // Zero or negative intervals add nothing to the total duration, and a task without an
            // initial remaining-time estimate adds nothing to internalRemainingTime.
            var duration = exportTaskParameters.StopTime - exportTaskParameters.StartTime;
            this.totalExportDuration += duration.TotalMilliseconds > 0.0 ? duration : TimeSpan.Zero;
            this.internalRemainingTime += exportTask.Statistics.RemainingTime.HasValue ? exportTask.Statistics.RemainingTime.Value : TimeSpan.Zero;
        }

        /// <summary>
        /// Walks up from the destination until an existing folder is found, because free space can
        /// only be read from a folder that exists. Example: destination D:\A\B where only D:\A
        /// exists: exportFirstFolderToBeCreated becomes D:\A\B and the free space of D:\A is
        /// returned. If no ancestor exists, GetDirectoryName throws or reading fails,
        /// DirectoryFreeSpace.Empty is returned.
        /// </summary>
        private DirectoryFreeSpace GetExportDestinationFolderFreeSpace()
        {
            string path = this.ExportProcess.Parameters.DestinationFolder;
            this.exportFirstFolderToBeCreated = Path.Combine(path, this.ExportProcess.Parameters.Name);
            while (!string.IsNullOrWhiteSpace(path) && !System.IO.Directory.Exists(path))
            {
                try
                {
                    this.exportFirstFolderToBeCreated = path;
                    path = Path.GetDirectoryName(path);
                }
                catch (Exception)
                {
                    break;
                }
            }
            if (!string.IsNullOrWhiteSpace(path))
            {
                try
                {
                    return new DirectoryInfo(path).GetFreeSpace();
                }
                catch (Exception)
                {
                    return DirectoryFreeSpace.Empty;
                }
            }
            else
            {
                this.exportFirstFolderToBeCreated = string.Empty;
                return DirectoryFreeSpace.Empty; // Unable to locate free space on drive.
            }
        }

        /// <summary>
        /// Asks the stream for the stored byte size of the interval and scales it by a codec
        /// factor: MJPEG to H.264 gives 0.1, H.264 to MJPEG gives 10, every other pair gives 1.
        /// Example: 500 MB of MJPEG re-encoded to H.264 is estimated at 50 MB. A null stream, an
        /// unsent or unanswered query, a negative size or an exception gives 0.
        /// </summary>
        private ulong EstimateRecordingExportSize(IRecordedStream recordedStream, DateTime startTime, DateTime stopTime, VideoCodecIds inputVideoCodecId, VideoCodecIds outputVideoCodecId)
        {
            if (recordedStream == null)
            {
                return 0;
            }
            ulong inputSize = 0;
            try
            {
                var recordingSizeTask = recordedStream.GetRecordingSize(startTime, stopTime);
                recordingSizeTask.Wait();
                if (recordingSizeTask.Result.CommandSent && recordingSizeTask.Result.AnswerReceived && recordingSizeTask.Result.Size >= 0)
                {
                    inputSize = (ulong)recordingSizeTask.Result.Size;
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format(Strings.ExportProcessErrorWhileEstimatingRecordingSize,
                        this.ExportProcess.Name, this.ExportProcess.ProcessId, this.GetDeviceName(), recordedStream.Name), ex);
            }
            if (inputSize == 0)
            {
                return 0;
            }
            var outputSizeMultiplyFactor = 1.0;
            switch (inputVideoCodecId)
            {
                case VideoCodecIds.MJPEG:
                    switch (outputVideoCodecId)
                    {
                        case VideoCodecIds.Unknown:
                            break;
                        case VideoCodecIds.Copy:
                            break;
                        case VideoCodecIds.MJPEG:
                            break;
                        case VideoCodecIds.H264:
                            outputSizeMultiplyFactor = 0.1;
                            break;
                    }
                    break;

                case VideoCodecIds.H264:
                    switch (outputVideoCodecId)
                    {
                        case VideoCodecIds.Unknown:
                        case VideoCodecIds.Copy:
                        case VideoCodecIds.H264:
                            break;

                        case VideoCodecIds.MJPEG:
                            outputSizeMultiplyFactor = 10.0;
                            break;
                    }
                    break;

                case VideoCodecIds.Unknown:
                case VideoCodecIds.Copy:
                    break;
            }

            return Convert.ToUInt64(Math.Round(inputSize * outputSizeMultiplyFactor));
        }

        /// <summary>
        /// Does nothing when the status is unchanged, so repeated calls raise no duplicate events.
        /// Terminal statuses stop the elapsed timer, zero speeds and remaining time, publish final
        /// statistics and release the camera folder from the media pipeline. The new status is
        /// stored before the change event fires, and the event carries both old and new values.
        /// </summary>
        private void SetStatus(ExportStatus newStatus, Exception exception = null)
        {
            if (this.ExportProcess.Status != newStatus)
            {
                var stopCalculatingStatistics = false;
                switch (newStatus)
                {
                    case ExportStatus.InProgress:
                        log.InfoFormat(Strings.ExportProcessInProgress, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                        break;

                    case ExportStatus.InProgressWithWarnings:
                        log.WarnFormat(Strings.ExportProcessInProgressWithWarnings, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                        break;

                    // Completion forces the percentage to exactly 100, whatever the stream
                    // durations added up to.
                    case ExportStatus.Completed:
                        this.initialElapsedTimeTimer.Stop();
                        stopCalculatingStatistics = true;
                        this.ExportProcess.Statistics.Percentage = 100.0;
                        log.InfoFormat(Strings.ExportProcessCompleted, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                        break;

                    case ExportStatus.CompletedWithWarnings:
                        this.initialElapsedTimeTimer.Stop();
                        stopCalculatingStatistics = true;
                        this.ExportProcess.Statistics.Percentage = 100.0;
                        log.WarnFormat(Strings.ExportProcessCompletedWithWarnings, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                        break;

                    case ExportStatus.Aborting:
                        log.InfoFormat(Strings.ExportProcessAborting, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                        break;

                    case ExportStatus.Aborted:
                        this.initialElapsedTimeTimer.Stop();
                        stopCalculatingStatistics = true;
                        log.InfoFormat(Strings.ExportProcessAborted, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                        break;

                    case ExportStatus.AbortFailed:
                        this.initialElapsedTimeTimer.Stop();
                        stopCalculatingStatistics = true;
                        if (exception != null)
                        {
                            log.Error(string.Format(Strings.ExportProcessAbortFailed, this.ExportProcess.Parameters.Name, this.GetDeviceName()), exception);
                        }
                        else
                        {
                            log.ErrorFormat(Strings.ExportProcessAbortFailed, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                        }
                        break;

                    case ExportStatus.Retrying:
                        log.WarnFormat(Strings.ExportProcessRetrying, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                        break;

                    case ExportStatus.Failed:
                        this.initialElapsedTimeTimer.Stop();
                        stopCalculatingStatistics = true;
                        if (exception != null)
                        {
                            log.Error(string.Format(Strings.ExportProcessFailed, this.ExportProcess.Parameters.Name, this.GetDeviceName()), exception);
                        }
                        else
                        {
                            log.ErrorFormat(Strings.ExportProcessFailed, this.ExportProcess.Parameters.Name, this.GetDeviceName());
                        }
                        break;
                }
                // Terminal statuses freeze the statistics: speeds and bandwidths drop to zero and
                // elapsed time is taken from the recorded UTC start time to now.
                if (stopCalculatingStatistics)
                {
                    this.ExportProcess.Statistics.AcquisitionBandwidth = 0.0;
                    this.ExportProcess.Statistics.WriteSpeed = 0.0;
                    this.ExportProcess.Statistics.WriteBandwidth = 0.0;
                    this.ExportProcess.Statistics.ElapsedTime = DateTime.UtcNow - this.ExportProcess.Statistics.UtcStartTime;
                    this.ExportProcess.Statistics.RemainingTime = TimeSpan.Zero;
                    this.FireOnExportStatisticsUpdated();

                    // Closing the FFmpeg output or unmounting the native archive releases files in
                    // the camera folder so they can be deleted; errors here are only logged, so
                    // the status change itself never fails on them.
                    try
                    {
                        switch (this.ExportProcess.Parameters.FormatType)
                        {
                            case FormatsType.QuicktimeMov:
                            case FormatsType.AVIFour:
                            case FormatsType.MP4:
                            case FormatsType.AVIOne:
                                if (FFmpegMediaSourcePipelineNet.IsOpen(this.exportCameraNameFolder))
                                {
                                    FFmpegMediaSourcePipelineNet.Close(this.exportCameraNameFolder);
                                }
                                break;

                            case FormatsType.Spark:
                                if (SparkArchiveMediaSourcePipelineNet.IsArchiveMounted(this.exportCameraNameFolder))
                                {
                                    SparkArchiveMediaSourcePipelineNet.UnmountArchive(this.exportCameraNameFolder);
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(string.Format("Error while unmounting Spark Archive from folder {0}.", this.exportCameraNameFolder), ex);
                    }
                }

                var currentStatus = this.ExportProcess.Status;
                this.ExportProcess.Status = newStatus;
                this.FireOnExportStatusChanged(new ExportStatusChangedEventArgs(currentStatus, newStatus));
            }
        }

        /// <summary>
        /// Each handler attached here is removed again in DetachExportTaskEventHandlers, which
        /// Dispose calls for every task.
        /// </summary>
        private void AttachExportTaskEventHandlers(ExportTask exportTask)
        {
            exportTask.OnExportStatusChanged += exportTask_OnExportStatusChanged;
            exportTask.OnExportStatisticsUpdated += exportTask_OnExportStatisticsUpdated;
            exportTask.OnExportMessageAdded += exportTask_OnExportMessage;
            exportTask.OnExportCriticalPerformances += this.ExportTask_OnExportCriticalPerformances;
        }

        /// <summary>
        /// Warns only on the first critical-performance report of a run; later reports from any
        /// task are ignored until Initialize resets the flag.
        /// </summary>
        private void ExportTask_OnExportCriticalPerformances(object sender, EventArgs e)
        {
            if (!this.IsInCriticalPerformances)
            {
                this.IsInCriticalPerformances = true;
                this.NotifyExportMessageAndLog(Strings.ExportProcessIsInCriticalPerformances, ExportMessageType.Warning);
            }
        }

        private void DetachExportTaskEventHandlers(ExportTask exportTask)
        {
            exportTask.OnExportStatusChanged -= exportTask_OnExportStatusChanged;
            exportTask.OnExportStatisticsUpdated -= exportTask_OnExportStatisticsUpdated;
            exportTask.OnExportMessageAdded -= exportTask_OnExportMessage;
            exportTask.OnExportCriticalPerformances -= this.ExportTask_OnExportCriticalPerformances;
        }

        /// <summary>
        /// Recomputes the process status from every task whenever one changes. A completed task
        /// first triggers the next Scheduled one, and its estimate leaves internalRemainingTime; if
        /// that start fails, the handler stops without touching the process status. Then checks run
        /// in priority order: any failure, abort states, all aborted, aborting, retrying, warnings,
        /// in progress, and finally completion with finalisation.
        /// </summary>
        private void exportTask_OnExportStatusChanged(object sender, ExportStatusChangedEventArgs args)
        {
            // Only events from ExportTask senders are handled; anything else is ignored.
            if (!(sender is ExportTask))
            {
                return;
            }
            if ((args.NewStatus == ExportStatus.Completed) || (args.NewStatus == ExportStatus.CompletedWithWarnings))
            {
                this.ExportProcess.RunningExportTask = null;
                var nextExportTask = this.FindNextExportTaskToStart();
                if (nextExportTask != null)
                {
                    this.exportTaskLastStreamDuration = TimeSpan.Zero;
                    this.internalRemainingTime -= nextExportTask.Statistics.RemainingTime.HasValue ? nextExportTask.Statistics.RemainingTime.Value : TimeSpan.Zero;
                    if (!StartExportTask(nextExportTask))
                    {
                        return;
                    }
                }
            }
            // A single failed task fails the whole export and its partial output is deleted.
            if (this.exportTasks.Exists(et => et.Status == ExportStatus.Failed))
            {
                this.SetStatus(ExportStatus.Failed);
                this.CleanExportedContent();
                return;
            }
            if (this.exportTasks.Exists(et => et.Status == ExportStatus.AbortFailed))
            {
                if (!this.exportTasks.Exists(et => et.Status != ExportStatus.Aborted && et.Status != ExportStatus.Completed && et.Status != ExportStatus.CompletedWithWarnings && et.Status != ExportStatus.Failed && et.Status != ExportStatus.AbortFailed))
                {
                    this.SetStatus(ExportStatus.AbortFailed);
                    return;
                }
            }
            // When every task is Aborted, the export folder is handed to the cleaner; the process
            // stays Aborting until the cleaner's stop event sets Aborted or AbortFailed.
            if (!this.exportTasks.Exists(et => et.Status != ExportStatus.Aborted))
            {
                this.CleanExportedContent();
                return;
            }
            if (this.exportTasks.Exists(et => et.Status == ExportStatus.Aborting))
            {
                this.SetStatus(ExportStatus.Aborting);
                return;
            }
            if (this.exportTasks.Exists(et => et.Status == ExportStatus.Retrying))
            {
                this.SetStatus(ExportStatus.Retrying);
                return;
            }
            // Warnings keep the process in InProgressWithWarnings while work goes on; on a
            // completion event this is skipped so the checks below can finalise.
            if (this.exportTasks.Exists(et => et.Status == ExportStatus.InProgressWithWarnings) || this.exportTasks.Exists(et => et.Status == ExportStatus.CompletedWithWarnings))
            {
                if (((args.NewStatus != ExportStatus.Completed) && (args.NewStatus != ExportStatus.CompletedWithWarnings)))
                {
                    this.SetStatus(ExportStatus.InProgressWithWarnings);
                    return;
                }
            }
            if (this.exportTasks.Exists(et => et.Status == ExportStatus.InProgress))
            {
                this.SetStatus(ExportStatus.InProgress);
                return;
            }
            // When every task is Completed the native format is finalised before Completed is set.
            // If finalisation throws, the status is left unchanged, users get a shorter message
            // than the log, and the output is deleted; the cleaner's stop event then marks the
            // process Failed.
            if (!this.exportTasks.Exists(et => et.Status != ExportStatus.Completed))
            {
                try
                {
                    this.FinalizeExportProcess();
                    this.SetStatus(ExportStatus.Completed);
                }
                catch (Exception ex)
                {
                    var exportProcessErrorWhileFinalizingExport = string.Format(Strings.ExportProcessErrorWhileFinalizingExport,
                            this.ExportProcess.Name, this.ExportProcess.ProcessId, this.GetDeviceName(), ex.Message);
                    log.Error(exportProcessErrorWhileFinalizingExport, ex);
                    exportProcessErrorWhileFinalizingExport = string.Format(Strings.ExportProcessErrorWhileFinalizingExportMessageForUsers,
                            this.ExportProcess.Name, this.GetDeviceName());
                    this.NotifyExportMessage(exportProcessErrorWhileFinalizingExport, ExportMessageType.Error);
                    this.CleanExportedContent();
                }
            }
            else if (this.exportTasks.Exists(et => et.Status == ExportStatus.CompletedWithWarnings))
            {
                try
                {
                    this.FinalizeExportProcess();
                    this.SetStatus(ExportStatus.CompletedWithWarnings);
                }
                catch (Exception ex)
                {
                    var exportProcessErrorWhileFinalizingExport = string.Format(Strings.ExportProcessErrorWhileFinalizingExport,
                            this.ExportProcess.Name, this.ExportProcess.ProcessId, this.GetDeviceName(), ex.Message);
                    log.Error(exportProcessErrorWhileFinalizingExport, ex);
                    exportProcessErrorWhileFinalizingExport = string.Format(Strings.ExportProcessErrorWhileFinalizingExportMessageForUsers,
                            this.ExportProcess.Name, this.GetDeviceName());
                    this.NotifyExportMessage(exportProcessErrorWhileFinalizingExport, ExportMessageType.Error);
                    this.CleanExportedContent();
                }
            }
        }

        /// <summary>
        /// Turns the running task's figures into process totals and republishes them. Speeds and
        /// bandwidths are overwritten only by positive values, so a zero sample keeps the last
        /// reading.
        /// </summary>
        private void exportTask_OnExportStatisticsUpdated(object sender, ExportStatisticsEventArgs e)
        {
            // From the first task report on, elapsed time is published here instead of by the
            // one-second timer.
            this.initialElapsedTimeTimer.Stop();

            if (e.Statistics.AcquisitionBandwidth > 0.0)
            {
                this.ExportProcess.Statistics.AcquisitionBandwidth = e.Statistics.AcquisitionBandwidth;
            }
            if (e.Statistics.WriteSpeed > 0.0)
            {
                this.ExportProcess.Statistics.WriteSpeed = e.Statistics.WriteSpeed;
            }
            if (e.Statistics.WriteBandwidth > 0.0)
            {
                this.ExportProcess.Statistics.WriteBandwidth = e.Statistics.WriteBandwidth;
            }
            // Adds only the growth since this task's previous report. Example: 2 h requested in
            // total, first task finished at 30 min, second task reports 15 min: StreamDuration
            // becomes 45 min and the percentage 37.5, rounded to three decimals and capped at 100.
            this.ExportProcess.Statistics.StreamDuration += (e.Statistics.StreamDuration - this.exportTaskLastStreamDuration);
            this.exportTaskLastStreamDuration = e.Statistics.StreamDuration;
            this.ExportProcess.Statistics.Percentage = (this.totalExportDuration.TotalMilliseconds != 0.0) ? Math.Round(((this.ExportProcess.Statistics.StreamDuration.TotalMilliseconds / this.totalExportDuration.TotalMilliseconds) * 100.0), 3) : 0.0;
            if (this.ExportProcess.Statistics.Percentage > 100.0)
            {
                this.ExportProcess.Statistics.Percentage = 100.0;
            }
            // Remaining time is the running task's estimate plus the estimates of work not yet
            // started; a negative sum falls back to internalRemainingTime, or to zero when that is
            // not positive.
            this.ExportProcess.Statistics.RemainingTime = this.internalRemainingTime + (e.Statistics.RemainingTime.HasValue ? e.Statistics.RemainingTime.Value : TimeSpan.Zero);
            if (this.ExportProcess.Statistics.RemainingTime.HasValue)
            {
                if (this.ExportProcess.Statistics.RemainingTime.Value.Ticks < 0)
                {
                    this.ExportProcess.Statistics.RemainingTime = this.internalRemainingTime > TimeSpan.Zero ? this.internalRemainingTime : TimeSpan.Zero;
                }
            }
            this.ExportProcess.Statistics.ElapsedTime = DateTime.UtcNow - this.ExportProcess.Statistics.UtcStartTime;
            this.ExportProcess.Statistics.RetryingTime = e.Statistics.RetryingTime;
            this.FireOnExportStatisticsUpdated();
        }

        private void exportTask_OnExportMessage(object sender, ExportMessageEventArgs args)
        {
            this.FireOnExportMessageAdded(args);
        }

        /// <summary>
        /// Acts only on the clean operation this process started. During an abort, a Terminated
        /// operation means the folder is gone and the process ends Aborted; any other end status
        /// reports the cleaner's exit code and ends AbortFailed. Outside an abort the deletion
        /// followed a failure, so the process ends Failed whatever the outcome.
        /// </summary>
        private void directoryCleanerService_OnCleanOperationStopped(object sender, CleanOperationArgs e)
        {
            if (e.CleanOperation == this.abortCleanOperation)
            {
                if (this.ExportProcess.Status == ExportStatus.Aborting)
                {
                    var newStatus = (e.CleanOperation.Status == CleanOperationStatus.Terminated) ? ExportStatus.Aborted : ExportStatus.AbortFailed;
                    if (newStatus == ExportStatus.AbortFailed)
                    {
                        var processExitCode = e.CleanOperation.ProcessExitCode;
                        var exportProcessDirectoryCleaningError = string.Format(Strings.ExportProcessDirectoryCleningError,
                            e.CleanOperation.Path, this.ExportProcess.Name, this.GetDeviceName(), processExitCode);
                        this.NotifyExportMessageAndLog(exportProcessDirectoryCleaningError, ExportMessageType.Error);
                    }
                    else
                    {
                        log.DebugFormat(Strings.ExportProcessExportedContentDirectoryDeleted,
                            this.ExportProcess.Parameters.Name, this.GetDeviceName(), this.exportFirstFolderToBeCreated);
                    }
                    this.SetStatus(newStatus);
                }
                else
                {
                    this.SetStatus(ExportStatus.Failed);
                }
            }
        }

        /// <summary>
        /// First Scheduled task in list order, so tasks run sequentially: stream by stream, and
        /// range by range within a stream.
        /// </summary>
        private ExportTask FindNextExportTaskToStart()
        {
            return this.exportTasks.FirstOrDefault(et => et.Status == ExportStatus.Scheduled);
        }

        /// <summary>
        /// The task is recorded as running only when its Start succeeds. An
        /// InvalidOperationException is only logged and still returns true, so the caller goes on
        /// evaluating statuses; any other error notifies users and returns false, which makes the
        /// status handler return without changing the process status.
        /// </summary>
        private bool StartExportTask(ExportTask exportTaskToBeStarted)
        {
            try
            {
                exportTaskToBeStarted.Start();
                this.ExportProcess.RunningExportTask = exportTaskToBeStarted;
            }
            catch (InvalidOperationException ioex)
            {
                log.WarnFormat("{0}. {1}", ioex.Message, ioex);
            }
            catch (Exception ex)
            {
                var exportProcessStartExportTaskFailed = string.Format(Strings.ExportProcessStartExportTaskFailed, exportTaskToBeStarted.Parameters.TaskId,
                        this.GetDeviceName(), exportTaskToBeStarted.Parameters.RecordedStream, this.ExportProcess.Parameters.Name);
                log.Error(exportProcessStartExportTaskFailed, ex);
                var exportProcessFailedToStartATask = string.Format(Strings.ExportProcessFailedToStartATask, this.GetDeviceName(), exportTaskToBeStarted.Parameters.RecordedStream, this.ExportProcess.Parameters.Name);
                this.NotifyExportMessage(exportProcessFailedToStartATask, ExportMessageType.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the native format needs finalisation. Export data is built and saved first, then
        /// the player is copied, then the same export data supplies the quad and user written into
        /// the player configuration; it is disposed once these steps finish or one of them throws.
        /// </summary>
        private void FinalizeExportProcess()
        {
            var formatType = this.ExportProcess.Parameters.FormatType;
            if (formatType == FormatsType.Spark)
            {
                using (IExportData exportData = this.CreateExportDataAndSaveToConfigXml())
                {
                    this.CopyExportPlayerToExportDestinationFolder();
                    this.UpdateExportPlayerConfigurationFile(exportData);
                }
            }
        }

        /// <summary>
        /// The libs folder is placed under the format folder, and the player executable folder used
        /// for the archive's relative path lies inside it.
        /// </summary>
        private string GetExportPlayerLibsDestinationFolder()
        {
            return Path.Combine(this.exportFormatFolder, ExportProcessUtility.EXPORT_PLAYER_LIB_FOLDER_NAME);
        }

        /// <summary>
        /// Throws DirectoryNotFoundException when the folder is absent and
        /// InvalidOperationException when it is empty; callers wrap either in their own error
        /// handling.
        /// </summary>
        private void EnsureThatExportPlayerLibsFolderExistsAndItsNotEmpty(DirectoryInfo libsDirInfo)
        {
            if (!libsDirInfo.Exists)
            {
                var message = $"Export Player Libs directory {libsDirInfo.FullName} does not exist.";
                throw new DirectoryNotFoundException(message);
            }
            if (libsDirInfo.IsEmpty())
            {
                var message = $"Export Player Libs directory {libsDirInfo.FullName} is empty.";
                throw new InvalidOperationException(message);
            }
        }

        /// <summary>
        /// Only top-level files count: a player folder holding nothing but subfolders is treated as
        /// empty.
        /// </summary>
        private void EnsureThatExportPlayerFilesExist(DirectoryInfo exportPlayerFilesDirInfo)
        {
            if (!exportPlayerFilesDirInfo.Exists)
            {
                var message = $"Export Player directory {exportPlayerFilesDirInfo.FullName} does not exist.";
                throw new DirectoryNotFoundException(message);
            }
            if (exportPlayerFilesDirInfo.GetFiles().None())
            {
                var message = $"Export Player directory {exportPlayerFilesDirInfo.FullName} does not contain any file.";
                throw new InvalidOperationException(message);
            }
        }

        /// <summary>
        /// Copies the libs folder into the format folder, then the player's top-level files into
        /// the main export folder. Both steps honour the cancellation source that
        /// CleanExportedContent cancels: a copy task not completed on return counts as cancelled,
        /// and the per-file loop throws once cancellation is requested. Any error is logged and
        /// rethrown as InvalidOperationException.
        /// </summary>
        private void CopyExportPlayerToExportDestinationFolder()
        {
            try
            {
                var sourceExportPlayerLibsPath = this.ExportPlayerLibsPath;
                var destinationExportPlayerLibsFolder = GetExportPlayerLibsDestinationFolder();
                log.DebugFormat(
                    "Export process {0} (Id {1}) for camera {2}. Copying Export Player Libs folder from {3} to {4}.",
                    ExportProcess.Name,
                    ExportProcess.ProcessId,
                    this.GetDeviceName(),
                    sourceExportPlayerLibsPath,
                    destinationExportPlayerLibsFolder);
                var libsDir = new DirectoryInfo(sourceExportPlayerLibsPath);
                EnsureThatExportPlayerLibsFolderExistsAndItsNotEmpty(libsDir);
                var copyTask = libsDir.CopyTo(destinationExportPlayerLibsFolder, true, true, this.copyExportPlayerCancellationTokenSource.Token);
                if (!copyTask.IsCompleted)
                {
                    throw new OperationCanceledException(this.copyExportPlayerCancellationTokenSource.Token);
                }
                log.DebugFormat(
                    "Export Player Libs folder for export process {0} (Id {1}), camera {2} successfully copied from {3} to {4}.",
                    ExportProcess.Name,
                    ExportProcess.ProcessId,
                    this.GetDeviceName(),
                    sourceExportPlayerLibsPath,
                    destinationExportPlayerLibsFolder);
            }
            catch (Exception ex)
            {
                var message = $"Error while copying Export Player Libs folder for export process {ExportProcess.Name} (Id {ExportProcess.ProcessId}), camera {this.GetDeviceName()}. {ex.Message}.";
                log.Error(message, ex);
                throw new InvalidOperationException(message, ex);
            }

            #region Export Player executable file and configuration file
            try
            {
                var sourceExportPlayerPath = this.ExportPlayerPath;
                var exportPlayerDir = new DirectoryInfo(sourceExportPlayerPath);
                this.EnsureThatExportPlayerFilesExist(exportPlayerDir);
                log.DebugFormat(
                    "Export process {0} (Id {1}) for camera {2}. Copying Export Player files from {3} to {4}.",
                    ExportProcess.Name,
                    ExportProcess.ProcessId,
                    this.GetDeviceName(),
                    exportPlayerDir.FullName,
                    this.exportFolder);
                // Each file overwrites an existing one with the same name; the cancellation check
                // runs before every file, so an abort stops the copy between files.
                exportPlayerDir.GetFiles().ForEach(fi =>
                {
                    if (!copyExportPlayerCancellationTokenSource.IsCancellationRequested)
                    {
                        var destinationFileName = Path.Combine(this.exportFolder, fi.Name);
                        log.DebugFormat(
                            "Export process {0} (Id {1}) for camera {2}. Copying Export Player file {3} to {4}.",
                            ExportProcess.Name,
                            ExportProcess.ProcessId,
                            this.GetDeviceName(),
                            fi.FullName,
                            destinationFileName
                            );
                        fi.CopyTo(destinationFileName, true);
                        log.DebugFormat(
                            "Export process {0} (Id {1}) for camera {2}. Export Player file {3} successfully copied to {4}.",
                            ExportProcess.Name,
                            ExportProcess.ProcessId,
                            this.GetDeviceName(),
                            fi.FullName,
                            destinationFileName
                            );
                    }
                    else
                    {
                        log.ErrorFormat(
                            "Export process {0} (Id {1}) for camera {2}. Export Player file copy must be canceled to a token cancellation request.",
                            ExportProcess.Name,
                            ExportProcess.ProcessId,
                            this.GetDeviceName()
                            );
                        throw new OperationCanceledException(this.copyExportPlayerCancellationTokenSource.Token);
                    }
                });
                log.DebugFormat(
                    "Export Player files for export process {0} (Id {1}), camera {2} successfully copied from {3} to {4}.",
                    ExportProcess.Name,
                    ExportProcess.ProcessId,
                    this.GetDeviceName(),
                    exportPlayerDir.FullName,
                    this.exportFolder);
            }
            catch (Exception ex)
            {
                var message = $"Error while copying Export Player files from {this.ExportPlayerPath} to {this.exportFolder} for export process {ExportProcess.Name} (Id {ExportProcess.ProcessId}), camera {this.GetDeviceName()}. {ex.Message}.";
                log.Error(message, ex);
                throw new InvalidOperationException(message, ex);
            }
            #endregion
        }

        /// <summary>
        /// Builds the data the exported player loads: the camera's node, module and resource,
        /// analytics streams with their nodes and modules, a recorder archive whose volume points
        /// at the camera folder, the recorded streams linked to that archive, quads for the
        /// involved video inputs and a dedicated player user and group. It is serialised to the
        /// config file in the format data folder and returned to the caller, which disposes it.
        /// </summary>
        private IExportData CreateExportDataAndSaveToConfigXml()
        {
            try
            {
                var exportData = this.clientSdk.CreateExportData();
                if (exportData == null)
                {
                    throw new InvalidOperationException(string.Format("Cannot create export data for export process {0} (Id {1}), camera {2}. The CreateExportData() method returned a null value.",
                        this.ExportProcess.Name, this.ExportProcess.ProcessId, this.GetDeviceName()));
                }

                var device = this.GetDevice();
                var recordedStreams = this.GetRecordedStreams(device);
                // A missing device or an empty stream list aborts export data creation; both cases
                // reuse the same message text as the null-result check above.
                if ((device == null) || (recordedStreams.Count == 0))
                {
                    throw new InvalidOperationException(string.Format("Cannot create export data for export process {0} (Id {1}), camera {2}. The CreateExportData() method returned a null value.",
                        this.ExportProcess.Name, this.ExportProcess.ProcessId, this.GetDeviceName()));
                }

                //Fill export data
                exportData.AddNodeFromExistingOne(device.Node);
                exportData.AddModuleFromExistingOne(device.Module);
                exportData.AddResourceFromExistingOne(device);
                recordedStreams
                    .SelectMany(rs => rs.SourceAnalyticsStreams)
                    .ForEach(analyticsStream =>
                    {
                        var node = analyticsStream.Node;
                        if (node != null)
                        {
                            // Nodes are matched by Uid so each is added once, and a module is
                            // added only together with a newly added node; the analytics stream
                            // resource itself is always added when its node exists.
                            if (!exportData.Nodes.Any(n => n.Uid == node.Uid))
                            {
                                exportData.AddNodeFromExistingOne(node);
                                var module = analyticsStream.Module;
                                if (module != null)
                                {
                                    exportData.AddModuleFromExistingOne(module);
                                }
                            }
                            exportData.AddResourceFromExistingOne(analyticsStream);
                        }
                    });

                // Both paths end in a backslash so MakeRelativePath treats them as folders; the
                // archive volume path is stored relative to the player executable folder instead
                // of absolute.
                var exportPlayerExeDir = Path.Combine(this.GetExportPlayerLibsDestinationFolder(), ExportProcessUtility.EXPORT_PLAYER_EXE_FOLDER_NAME);
                if (!exportPlayerExeDir.EndsWith(@"\"))
                {
                    exportPlayerExeDir = exportPlayerExeDir + @"\";
                }
                var cameraDestinationFolder = this.exportCameraNameFolder;
                if (!cameraDestinationFolder.EndsWith(@"\"))
                {
                    cameraDestinationFolder = cameraDestinationFolder + @"\";
                }
                var archivePath = exportPlayerExeDir.MakeRelativePath(cameraDestinationFolder);
                IArchive archive = null;
                // One export archive is created per distinct recorder module of the recorded
                // streams. When the SDK already knows an archive or a volume, the first one found
                // serves as a template for copying statuses and privileges onto the new ones.
                recordedStreams.Select(rs => rs.Module)
                    .Distinct()
                    .ForEach(rm =>
                    {
                        exportData.AddNodeFromExistingOne(rm.Node);
                        var exportRecorderModule = exportData.AddModuleFromExistingOne(rm) as IRecorderModule;
                        archive = exportRecorderModule.CreateArchive("ExportArchive");
                        if (archive != null)
                        {
                            var archiveTemplate = clientSdk.GetResources<IArchive>().FirstOrDefault();
                            if (archiveTemplate != null)
                            {
                                exportData.CopyStatuses(archiveTemplate, archive);
                                exportData.CopyPrivileges(archiveTemplate, archive);
                            }

                            var archiveVolume = archive.CreateVolume();
                            if (archiveVolume != null)
                            {
                                archiveVolume.Name = "ExportVolume";
                                archiveVolume.Path = archivePath;
                                var volumeTemplate = clientSdk.GetResources<IVolume>().FirstOrDefault();
                                if (volumeTemplate != null)
                                {
                                    exportData.CopyStatuses(volumeTemplate, archiveVolume);
                                    exportData.CopyPrivileges(volumeTemplate, archiveVolume);
                                }
                            }
                        }
                    });
                // Each recorded stream copied into the export data is linked to the export archive
                // through its Uid, or to an empty Guid when no archive was created.
                recordedStreams.ForEach(rs =>
                {
                    if (exportData.AddResourceFromExistingOne(rs) is IRecordedStream exportRecordedStream)
                    {
                        exportRecordedStream.ArchiveUid = archive != null ? archive.Uid : Guid.Empty;
                    }
                });
                // Involved inputs are those whose video streams feed the recorded streams; if none
                // match, the device's first input is used, which may be null.
                var videoInputs = this.ExtractInvolvedVideoInputs(device);
                if (videoInputs.None())
                {
                    videoInputs = new IVideoInput[] { device.VideoInputs.FirstOrDefault() };
                }
                var exportDirServiceModule = exportData.GetActiveDirectoryServiceModule();
                if (exportDirServiceModule != null)
                {
                    var quadTemplate = this.clientSdk.GetResources<IQuad>().FirstOrDefault();
                    // A single input gets one full-frame 1x1 quad named after the camera; several
                    // inputs get one such quad each, named after the input. A null input gives a
                    // tile with an empty Guid and, in the multi-input case, a quad named Exported
                    // quad.
                    if (videoInputs.Length == 1)
                    {
                        var videoInput = videoInputs[0];
                        var exportQuad = exportDirServiceModule.CreateQuad(device.Name, 1, 1, QuadFormats.FULL);
                        if (exportQuad != null)
                        {
                            _ = exportQuad.CreateTile(0, videoInput != null ? videoInput.Uid : Guid.Empty);
                            if (quadTemplate != null)
                            {
                                exportData.CopyStatuses(quadTemplate, exportQuad);
                                exportData.CopyPrivileges(quadTemplate, exportQuad);
                            }
                        }
                    }
                    else
                    {
                        videoInputs.ForEach(videoInput =>
                        {
                            var exportQuad = exportDirServiceModule.CreateQuad(videoInput != null ? videoInput.Name : "Exported quad", 1, 1, QuadFormats.FULL);
                            if (exportQuad != null)
                            {
                                _ = exportQuad.CreateTile(0, videoInput != null ? videoInput.Uid : Guid.Empty);
                                if (quadTemplate != null)
                                {
                                    exportData.CopyStatuses(quadTemplate, exportQuad);
                                    exportData.CopyPrivileges(quadTemplate, exportQuad);
                                }
                            }
                        });
                    }
                }

                // The player user belongs to a new group whose all-day schedule covers midnight to
                // midnight and holds every privilege of every exported module and resource. When
                // someone is logged in, that user's and group's statuses and privileges are copied
                // onto the player user and group as well.
                var authenticationmodule = exportData.GetActiveAuthenticationModule();
                if (authenticationmodule != null)
                {
                    IUser loggedUser = null;
                    var currentUserSession = this.clientSdk.GetCurrentUserSession();
                    if (currentUserSession != null)
                    {
                        loggedUser = currentUserSession.User;
                    }
                    var exportPlayerUserGroup = authenticationmodule.CreateUsersGroup(Groups.ExportPlayer.Name);
                    var exportPlayerUser = authenticationmodule.CreateUser(Users.ExportPlayerUser.UserName, Users.ExportPlayerUser.Password, exportPlayerUserGroup.Uid);
                    var allDayScheduler = exportPlayerUserGroup.Scheduler.CreateDay(DayNames.All);
                    var allDayInterval = allDayScheduler.CreateInterval(TimeSpan.Zero, TimeSpan.FromDays(1));
                    exportData.Modules.ForEach(m =>
                    {
                        m.Privileges.ForEach(p =>
                                {
                                    _ = allDayInterval.CreatePrivilege(p.Name, p.OwnerUid, p.ModuleUid, m.NodeUid);
                                });
                    });
                    exportData.Resources.ForEach(r =>
                    {
                        r.Privileges.ForEach(p =>
                                {
                                    _ = allDayInterval.CreatePrivilege(p.Name, p.OwnerUid, p.ModuleUid, r.NodeUid);
                                });
                    });
                    if (loggedUser != null && loggedUser.Group != null)
                    {
                        exportData.CopyStatuses(loggedUser.Group, exportPlayerUserGroup);
                        exportData.CopyPrivileges(loggedUser.Group, exportPlayerUserGroup);
                        exportData.CopyStatuses(loggedUser, exportPlayerUser);
                        exportData.CopyPrivileges(loggedUser, exportPlayerUser);
                    }
                }

                // The serialised file sits in the format data folder under the fixed configuration
                // filename that the exported player is given alongside its files.
                var exportXmlFile = Path.Combine(this.exportFormatDataFolder, ExportProcessUtility.CONFIG_FILENAME);
                exportData.Serialize(exportXmlFile);

                return exportData;
            }
            catch (Exception ex)
            {
                var message = $"Error while creating export data for export process {this.ExportProcess.Name} (Id {this.ExportProcess.ProcessId}), camera {this.GetDeviceName()}. {ex.Message}";
                log.Error(message, ex);
                throw new InvalidOperationException(message, ex);
            }
        }

        /// <summary>
        /// Opens the configuration of the first .exe at the top of the export folder and rewrites
        /// settings in the player's user settings section. StartUpQuadId gets the first exported
        /// quad's Uid or an empty Guid; when a user was exported, its name and password are
        /// encrypted with the crypto service, XML-escaped and stored, and
        /// EnableWorkspaceAuthentication becomes True, otherwise False. Any missing group, section
        /// or setting throws.
        /// </summary>
        private void UpdateExportPlayerConfigurationFile(IExportData exportData)
        {
            try
            {
                var exportPlayerExeFiles = System.IO.Directory.GetFiles(this.exportFolder, "*.exe", SearchOption.TopDirectoryOnly);

                if (exportPlayerExeFiles.Length == 0)
                {
                    throw new InvalidOperationException(string.Format("Cannot get the Export Player configuration file from directory {0}.", this.exportFolder));
                }

                var exportPlayerExeConfiguration = ConfigurationManager.OpenExeConfiguration(exportPlayerExeFiles.First());

                var userSettingsGroup = "userSettings";
                var exportPlayerUserSettingsSectionGroup = exportPlayerExeConfiguration.SectionGroups[userSettingsGroup];
                if (exportPlayerUserSettingsSectionGroup == null)
                {
                    throw new InvalidOperationException(string.Format("Cannot read '{0}' group into the Export Player configuration file {1}.",
                        userSettingsGroup, exportPlayerExeConfiguration.FilePath));
                }

                var exportPlayerUserSettingsSectionName = "Spark.Player.Properties.Settings";
                var exportPlayerUserSettingsSection = exportPlayerUserSettingsSectionGroup.Sections[exportPlayerUserSettingsSectionName] as ClientSettingsSection;
                if (exportPlayerUserSettingsSection == null)
                {
                    throw new InvalidOperationException(string.Format("Cannot read '{0}' section into the Export Player configuration file {1}.",
                        exportPlayerUserSettingsSectionName, exportPlayerExeConfiguration.FilePath));
                }

                var startUpQuadSettingName = "StartUpQuadId";
                var startUpQuadIdSetting = exportPlayerUserSettingsSection.Settings.Get(startUpQuadSettingName);

                if (startUpQuadIdSetting == null)
                {
                    throw new InvalidOperationException(string.Format("Cannot read '{0}' setting into the Export Player configuration file {1}.", startUpQuadSettingName, exportPlayerExeConfiguration.FilePath));
                }

                // Only the first quad is written, so with several video inputs the player opens on
                // the quad created first.
                var exportQuad = exportData.GetResources<IQuad>().FirstOrDefault();
                // workaround: remove the setting, update it and then add again
                exportPlayerUserSettingsSection.Settings.Remove(startUpQuadIdSetting);
                var xmlValue = startUpQuadIdSetting.Value.ValueXml;
                xmlValue.InnerText = (exportQuad != null) ? (exportQuad.Uid.ToString()) : Guid.Empty.ToString();
                // workaround: add again the element removed as before.
                exportPlayerUserSettingsSection.Settings.Add(startUpQuadIdSetting);

                var enableWorkspaceAuthentication = false;
                var exportPlayerUser = exportData.GetResources<IUser>().FirstOrDefault();
                if (exportPlayerUser != null)
                {
                    startUpQuadSettingName = "WorkspaceLoginUserName";
                    startUpQuadIdSetting = exportPlayerUserSettingsSection.Settings.Get(startUpQuadSettingName);

                    if (startUpQuadIdSetting == null)
                    {
                        throw new InvalidOperationException(string.Format("Cannot read '{0}' setting into the Export Player configuration file {1}.", startUpQuadSettingName, exportPlayerExeConfiguration.FilePath));
                    }
                    var encryptedValue = this.cryptoService.Encrypt(exportPlayerUser.Name, Encoding.Unicode, Encoding.UTF8);
                    exportPlayerUserSettingsSection.Settings.Remove(startUpQuadIdSetting);

                    startUpQuadIdSetting.Value.ValueXml.InnerText = encryptedValue.EscapeXmlCharacters();

                    exportPlayerUserSettingsSection.Settings.Add(startUpQuadIdSetting);

                    startUpQuadSettingName = "WorkspaceLoginPassword";
                    startUpQuadIdSetting = exportPlayerUserSettingsSection.Settings.Get(startUpQuadSettingName);

                    if (startUpQuadIdSetting == null)
                    {
                        throw new InvalidOperationException(string.Format("Cannot read '{0}' setting into the Export Player configuration file {1}.",
                            startUpQuadSettingName, exportPlayerExeConfiguration.FilePath));
                    }
                    var encryptedPsw = this.cryptoService.Encrypt(exportPlayerUser.Password, Encoding.Unicode, Encoding.UTF8);

                    exportPlayerUserSettingsSection.Settings.Remove(startUpQuadIdSetting);

                    startUpQuadIdSetting.Value.ValueXml.InnerText = encryptedPsw.EscapeXmlCharacters();

                    exportPlayerUserSettingsSection.Settings.Add(startUpQuadIdSetting);
                    enableWorkspaceAuthentication = true;
                }
                startUpQuadSettingName = "EnableWorkspaceAuthentication";
                startUpQuadIdSetting = exportPlayerUserSettingsSection.Settings.Get(startUpQuadSettingName);

                if (startUpQuadIdSetting == null)
                {
                    throw new InvalidOperationException(string.Format("Cannot read '{0}' setting into the Export Player configuration file {1}.",
                        startUpQuadSettingName, exportPlayerExeConfiguration.FilePath));
                }

                exportPlayerUserSettingsSection.Settings.Remove(startUpQuadIdSetting);

                // bool.ToString writes True or False, the form the setting is stored in.
                startUpQuadIdSetting.Value.ValueXml.InnerText = enableWorkspaceAuthentication.ToString();

                exportPlayerUserSettingsSection.Settings.Add(startUpQuadIdSetting);

                // Only sections marked as changed are written back to the player's configuration
                // file.
                exportPlayerExeConfiguration.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ex)
            {
                var message = $"Error while updating Export Player configuration file for export process {this.ExportProcess.Name} (Id {this.ExportProcess.ProcessId}), camera {this.GetDeviceName()}. {ex.Message}";
                log.Error(message, ex);
                throw new InvalidOperationException(message, ex);
            }
        }

        /// <summary>
        /// Fires every second while a retry is pending. Before TaskRetryInterval has passed it
        /// publishes the time left as RetryingTime; afterwards it disables itself, clears
        /// RetryingTime and calls Retry unless an abort is underway. Example: 30 s interval and 12
        /// s elapsed give a RetryingTime of 18 s.
        /// </summary>
        private void retryAfterFailureTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var elapsed = DateTime.UtcNow - this.retryAfterFailureStartTime;
            if (elapsed > this.ExportProcess.Parameters.TaskRetryInterval)
            {
                this.retryAfterFailureTimer.Enabled = false;
                this.ExportProcess.Statistics.RetryingTime = TimeSpan.Zero;
                if (this.ExportProcess.Status != ExportStatus.Aborting)
                {
                    this.FireOnExportStatisticsUpdated();
                    try
                    {
                        this.Retry();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                // Notify remaining time
                this.ExportProcess.Statistics.RetryingTime = this.ExportProcess.Parameters.TaskRetryInterval - elapsed;
                this.FireOnExportStatisticsUpdated();
            }
        }

        /// <summary>
        /// Discards the tasks and every per-run total so the next Start rebuilds them from scratch,
        /// increments RetryAttempt, shows the full interval as RetryingTime and starts the
        /// countdown from now. Statistics such as StreamDuration on the ExportProcess are not reset
        /// here.
        /// </summary>
        private void PrepareProcessForRetry()
        {
            this.exportTasks.Clear();
            this.exportFolder = string.Empty;
            this.exportFormatFolder = string.Empty;
            this.exportFormatDataFolder = string.Empty;
            this.exportCameraNameFolder = string.Empty;
            this.exportFirstFolderToBeCreated = string.Empty;
            this.totalExportDuration = TimeSpan.Zero;
            this.exportTaskLastStreamDuration = TimeSpan.Zero;
            this.internalRemainingTime = TimeSpan.Zero;
            this.estimatedExportProcessTotalSize = 0;
            this.destinationFolderFreeSpace = DirectoryFreeSpace.Empty;
            this.retryAfterFailureStartTime = DateTime.UtcNow;
            this.ExportProcess.Statistics.RetryAttempt++;
            this.ExportProcess.Statistics.RetryingTime = this.ExportProcess.Parameters.TaskRetryInterval;
            this.FireOnExportStatisticsUpdated();
            this.retryAfterFailureTimer.Enabled = true;
        }

        /// <summary>
        /// Messages are stamped with local time and go through FireOnExportMessageAdded, which
        /// stores them on the ExportProcess before notifying listeners.
        /// </summary>
        private void NotifyExportMessage(string message, ExportMessageType exportMessageType)
        {
            var exportMessage = new ExportMessage(exportMessageType, DateTime.Now, message);
            this.FireOnExportMessageAdded(new ExportMessageEventArgs(exportMessage));
        }

        /// <summary>
        /// Warnings are logged as warnings and errors as errors, with the exception when one is
        /// given; any other message type is logged as an error when an exception is given and as a
        /// warning otherwise.
        /// </summary>
        private void NotifyExportMessageAndLog(string message, ExportMessageType exportMessageType, Exception ex = null)
        {
            this.NotifyExportMessage(message, exportMessageType);
            switch (exportMessageType)
            {
                case ExportMessageType.Warning:
                    log.Warn(message);
                    break;

                case ExportMessageType.Error:
                    if (ex != null)
                    {
                        log.Error(message, ex);
                    }
                    else
                    {
                        log.Error(message);
                    }
                    break;

                default:
                    if (ex != null)
                    {
                        log.Error(message, ex);
                    }
                    else
                    {
                        log.Warn(message);
                    }
                    break;
            }
        }

        /// <summary>
        /// Cancels any player copy first, then releases the camera folder from the FFmpeg pipeline
        /// or the native archive so its files are not held open, and finally deletes the export
        /// folder; unmount errors are only logged so deletion is still attempted.
        /// </summary>
        private void CleanExportedContent()
        {
            if (this.copyExportPlayerCancellationTokenSource != null)
            {
                this.copyExportPlayerCancellationTokenSource.Cancel(false);
            }
            try
            {
                switch (this.ExportProcess.Parameters.FormatType)
                {
                    case FormatsType.QuicktimeMov:
                    case FormatsType.AVIFour:
                    case FormatsType.MP4:
                    case FormatsType.AVIOne:
                        if (FFmpegMediaSourcePipelineNet.IsOpen(this.exportCameraNameFolder))
                        {
                            FFmpegMediaSourcePipelineNet.Close(this.exportCameraNameFolder);
                        }
                        break;

                    case FormatsType.Spark:
                        if (SparkArchiveMediaSourcePipelineNet.IsArchiveMounted(this.exportCameraNameFolder))
                        {
                            SparkArchiveMediaSourcePipelineNet.UnmountArchive(this.exportCameraNameFolder);
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error while unmounting Spark Archive from folder {0}.", this.exportCameraNameFolder), ex);
            }
            this.DeleteExportFolder();
        }

        /// <summary>
        /// Either hands the folder to the cleaner, whose stop event later sets the final status, or
        /// sets that status here. An empty folder path while tasks exist is reported and ends
        /// AbortFailed or Failed; with no tasks an empty path is treated as a missing folder, which
        /// ends Aborted during an abort and Failed otherwise.
        /// </summary>
        private void DeleteExportFolder()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(this.exportFolder) && this.exportTasks.Count > 0)
                {
                    var exportProcessCannotDeleteExportedContentDirectory = string.Format(Strings.ExportProcessCannotDeleteExportedContentDirectory,
                                                                            this.ExportProcess.Parameters.Name, this.GetDeviceName(), this.exportFolder);
                    log.Warn(exportProcessCannotDeleteExportedContentDirectory);
                    this.NotifyExportMessageAndLog(exportProcessCannotDeleteExportedContentDirectory, ExportMessageType.Warning);

                    if (this.ExportProcess.Status == ExportStatus.Aborting)
                    {
                        this.SetStatus(ExportStatus.AbortFailed);
                    }
                    else
                    {
                        this.SetStatus(ExportStatus.Failed);
                    }
                    return;
                }
                if (System.IO.Directory.Exists(this.exportFolder))
                {
                    log.DebugFormat(Strings.ExportProcessCleaningExportedContentDeleteDirectory, this.ExportProcess.Parameters.Name, this.GetDeviceName(), this.exportFolder);
                    this.abortCleanOperation = this.directoryCleanerService.DeleteDirectory(this.exportFolder, true);
                }
                else if (this.ExportProcess.Status == ExportStatus.Aborting)
                {
                    this.SetStatus(ExportStatus.Aborted);
                }
                else
                {
                    this.SetStatus(ExportStatus.Failed);
                }
            }
            catch (Exception ex)
            {
                var exportProcessErrorCleaningExportedContent = string.Format(Strings.ExportProcessErrorCleaningExportedContent,
                    this.ExportProcess.Parameters.Name, this.GetDeviceName(), this.ExportProcess.DestinationFolder);
                this.NotifyExportMessageAndLog(exportProcessErrorCleaningExportedContent, ExportMessageType.Error, ex);
                if (this.ExportProcess.Status == ExportStatus.Aborting)
                {
                    this.SetStatus(ExportStatus.AbortFailed);
                }
                else
                {
                    this.SetStatus(ExportStatus.Failed, ex);
                }
            }
        }

        /// <summary>
        /// Only the first device key in the parameters is used; every name in messages and all
        /// stream lookups refer to this one camera.
        /// </summary>
        private IDevice GetDevice()
        {
            return this.ExportProcess.Parameters.Devices.Keys.FirstOrDefault();
        }

        /// <summary>
        /// Falls back to the literal unknown so messages can still be formatted when the parameters
        /// hold no device.
        /// </summary>
        private string GetDeviceName()
        {
            var device = this.GetDevice();
            if (device == null)
            {
                return "unknown";
            }
            else
            {
                return device.Name;
            }
        }

        /// <summary>
        /// A device that is not a key in the parameters yields an empty list instead of throwing,
        /// so callers can iterate the result without a check.
        /// </summary>
        private IList<IRecordedStream> GetRecordedStreams(IDevice device)
        {
            if (!this.ExportProcess.Parameters.Devices.ContainsKey(device))
            {
                return new List<IRecordedStream>();
            }
            return this.ExportProcess.Parameters.Devices[device];
        }

        /// <summary>
        /// Maps recorded streams back to camera inputs by joining each input's video stream Uids
        /// with the source stream Uids of the recorded streams; an input feeding several streams
        /// appears only once.
        /// </summary>
        private IVideoInput[] ExtractInvolvedVideoInputs(IDevice device)
        {
            var recordedSourceStreamIDs = this.GetRecordedStreams(device)
                                            .SelectMany(rs => rs.SourceStreams)
                                            .Select(ss => ss.StreamUid);
            return device.VideoInputs
                        .SelectMany(vi => vi.VideoStreams)
                        .Join(recordedSourceStreamIDs, vs => vs.Uid, ss => ss, (vs, ss) => vs.ParentVideoInput)
                        .Distinct()
                        .ToArray();
        }

        private VideoCodecIds GetRecordedStreamVideoCodecId(IRecordedStream recordedStream)
        {
            if (recordedStream == null)
            {
                return VideoCodecIds.Unknown;
            }
            var device = this.GetDevice();
            if (device == null)
            {
                return VideoCodecIds.Unknown;
            }
            var recordedSourceStreamIDs = recordedStream.SourceStreams.Select(ss => ss.StreamUid);
            var sourceVideoStream = device.VideoInputs
                                        .SelectMany(vi => vi.VideoStreams)
                                        .Join(recordedSourceStreamIDs, vs => vs.Uid, ss => ss, (vs, ss) => vs)
                                        .FirstOrDefault();
            return VideoCodecIds.Unknown;
        }

        /// <summary>
        /// Keeps elapsed time moving during setup, before any task has reported statistics.
        /// </summary>
        private void InitialElapsedTimeTimer_OnElapsed(object sender, ElapsedEventArgs e)
        {
            this.ExportProcess.Statistics.ElapsedTime = DateTime.UtcNow - this.ExportProcess.Statistics.UtcStartTime;
            this.FireOnExportStatisticsUpdated();
        }

        private void FireOnExportStatusChanged(ExportStatusChangedEventArgs args)
        {
            this.OnExportProcessStatusChanged?.Invoke(this, args);
        }

        private void FireOnExportStatisticsUpdated()
        {
            this.OnExportProcessStatisticsUpdated?.Invoke(this, new ExportStatisticsEventArgs(this.ExportProcess.Statistics));
        }

        private void FireOnExportNotEnoughFreeSpaceAvailable(ExportNotEnoughFreeSpaceAvailableArgs e)
        {
            this.OnExportNotEnoughFreeSpaceAvailable?.Invoke(this, e);
        }

        /// <summary>
        /// The message is stored on the ExportProcess first, so it is kept even when nobody
        /// subscribes to the event.
        /// </summary>
        private void FireOnExportMessageAdded(ExportMessageEventArgs e)
        {
            this.ExportProcess.AddMessage(e.Message);
            this.OnExportMessageAdded?.Invoke(this, e);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only once. Timers are unhooked and disposed first so no tick runs during teardown,
        /// then every task is detached and disposed and the cleaner subscription is removed. An
        /// export still InProgress has its partial output deleted before the cancellation source is
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.initialElapsedTimeTimer.Elapsed -= this.InitialElapsedTimeTimer_OnElapsed;
                this.initialElapsedTimeTimer.Dispose();

                this.retryAfterFailureTimer.Elapsed -= this.retryAfterFailureTimer_Elapsed;
                this.retryAfterFailureTimer.Dispose();

                if (this.exportTasks != null && this.exportTasks.Count > 0)
                {
                    this.exportTasks.ForEach(exportTask =>
                    {
                        if (exportTask != null)
                        {
                            this.DetachExportTaskEventHandlers(exportTask);
                            exportTask.Dispose();
                        }
                    });
                }

                this.directoryCleanerService.OnCleanOperationStopped -= this.directoryCleanerService_OnCleanOperationStopped;

                // Only an export still running is cleaned here; finished, failed or aborted
                // exports have already been handled by their status paths.
                if (this.ExportProcess.Status == ExportStatus.InProgress || this.ExportProcess.Status == ExportStatus.InProgressWithWarnings)
                {
                    this.CleanExportedContent();
                }

                if (this.copyExportPlayerCancellationTokenSource != null)
                {
                    this.copyExportPlayerCancellationTokenSource.Dispose();
                }

                this.disposed = true;
            }
        }
    }
}
