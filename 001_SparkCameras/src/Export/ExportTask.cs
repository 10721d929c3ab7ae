/*
 * Runs one export of recorded camera footage from scheduling to a final status. Initialize stores
 * the parameters and subscribes to the recorded stream's connection, privilege and expiry events.
 * Start asks the stream for timestamps in the range and either completes at once when there are
 * none, or creates an export player and starts it. Player events feed statistics and errors into
 * shared fields such as unrecoverableErrorReceived and canWeRetryAfterFailure, and the player's
 * stop event reads them to choose Retrying, Completed, Failed or Aborted. Two timers drive the
 * retry countdown and the grace period after export privilege is lost, and every status change
 * goes through SetStatus.
 */
using Spark.Cameras.Converters;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;
using Spark.Interop.MediaData;
using Spark.Utils.Exceptions;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Spark.Localization;

namespace Spark.Cameras.Export
{
    /// <summary>
    /// Event handlers from the player, the recorded stream, its module and two System.Timers timers
    /// can run on different threads, and all of them read and write the private fields below
    /// without locking.
    /// </summary>
    internal class ExportTask : IDisposable
    {
        /// <summary>
        /// Used only in AreWeAtTheEndOfTheExport, where it is divided by an assumed rate of 1 frame
        /// per second. This gives a 10-second tolerance before StopTime within which an export that
        /// stopped by itself still counts as complete.
        /// </summary>
        private static readonly uint NUMBER_OF_FRAMES_MISSING_TO_SET_EXPORT_FAULTED = 10;
        /// <summary>
        /// Grace period, in milliseconds, between losing export privilege and failing the task. It
        /// is cancelled if the stream disconnects, the resource expires or the player stops first.
        /// </summary>
        private static readonly double EXPORT_PRIVILEGE_TIMEOUT_TO_WAIT_FOR_NODE_DISCONNECTION_MILLISECONDS = 30000;

        #region Private Fields

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ExportTask));

        /// <summary>
        /// Only one player exists at a time. It is created in Start, kept while the task is
        /// Retrying so IsStopped can still be checked, and returned to the recorded stream by
        /// ReleaseExportPlayer.
        /// </summary>
        private IExportPlayer exportPlayer;
        /// <summary>
        /// Set by a Faulted player status, by an unrecoverable media error or by a destination
        /// drive that is no longer ready. OnStop reads it to choose the failure branch. It is
        /// cleared only in Initialize and exportPlayer_OnStart.
        /// </summary>
        private bool unrecoverableErrorReceived;
        /// <summary>
        /// Recomputed by ManageMediaSourceError on every error. Each player start sets it true only
        /// while attempts are left (RetryAttempt below RetryAttemptsOnFailure), and OnStop reads it
        /// to choose between Retrying and Failed.
        /// </summary>
        private bool canWeRetryAfterFailure;
        /// <summary>
        /// Ticks every second while a retry is pending, so RetryingTime counts down to zero. It is
        /// enabled only when the stream is connected at the time of the failure.
        /// </summary>
        private Timer retryAfterFailureTimer;
        /// <summary>
        /// Reference point for the countdown; PrepareTaskForRetry sets it when a retry is
        /// scheduled.
        /// </summary>
        private DateTime retryAfterFailureStartTime;
        /// <summary>
        /// Latest stream rate reported by the player statistics. It is written and reset, but
        /// AreWeAtTheEndOfTheExport uses a fixed rate of 1 instead.
        /// </summary>
        private double inputFpsFromStatistics;
        private uint lastErrorCodeReceived;
        private Random randomMessageCodeGenerator;
        /// <summary>
        /// Percentage and duration already reached when the last retry was scheduled. Resumable
        /// formats carry them into the statistics of the next attempt. Image formats reset them to
        /// zero because they restart the export from the beginning.
        /// </summary>
        private double percentageBeforeRetry;
        private TimeSpan streamDurationBeforeRetry;
        /// <summary>
        /// Counts download errors with one specific code that arrive with no progress in between.
        /// Any new LastDownloadedUtcFrameTime resets it to zero.
        /// </summary>
        private uint consecutiveWriteErrors;
        /// <summary>
        /// One-shot timer started by RecordedStream_OnExportPrivilegeChanged. Its handler disables
        /// it first, so it fires at most once per start.
        /// </summary>
        private Timer exportPrivilegeLostTimer;

        #endregion

        #region Constructor

        /// <summary>
        /// Both timers are created here but left disabled. Only PrepareTaskForRetry and
        /// RecordedStream_OnExportPrivilegeChanged enable them.
        /// </summary>
        public ExportTask()
        {
            unrecoverableErrorReceived = false;
            canWeRetryAfterFailure = false;

            Parameters = null;
            Status = ExportStatus.Scheduled;
            IsInCriticalPerformances = false;
            IsRecordedStreamExpired = false;
            IsRecordedStreamPrivilegeLost = false;
            Statistics = new ExportStatistics();

            exportPlayer = null;

            retryAfterFailureTimer = new Timer(1000);
            retryAfterFailureTimer.Elapsed += retryAfterFailureTimer_Elapsed;
            retryAfterFailureStartTime = DateTime.MinValue;
            inputFpsFromStatistics = 0.0;
            lastErrorCodeReceived = 0;
            randomMessageCodeGenerator = new Random();
            percentageBeforeRetry = 0.0;
            streamDurationBeforeRetry = TimeSpan.Zero;
            consecutiveWriteErrors = 0;

            exportPrivilegeLostTimer = new Timer(EXPORT_PRIVILEGE_TIMEOUT_TO_WAIT_FOR_NODE_DISCONNECTION_MILLISECONDS);
            exportPrivilegeLostTimer.Elapsed += ExportPrivilegeLostTimer_Elapsed;
        }

        #endregion

        #region Public Properties & Methods

        /// <summary>
        /// A task can be initialized only once. A second call throws InvalidOperationException,
        /// because Parameters is already set, before anything changes. The recorded stream handlers
        /// are attached here rather than in Start, so they stay active across every retry until
        /// Dispose detaches them.
        /// </summary>
        public void Initialize(ExportProcess parentExportProcess, ExportTaskParameters parameters)
        {
            if (parentExportProcess == null) { throw new ArgumentNullException("parentExportProcess"); }
            if (parameters == null) { throw new ArgumentNullException("parameters"); }
            if (parameters.Device == null) { throw new ArgumentNullException("parameters.Device"); }
            if (parameters.RecordedStream == null) { throw new ArgumentNullException("parameters.RecordedStream"); }
            if (Parameters != null) { throw new InvalidOperationException(); }

            ParentExportProcess = parentExportProcess;
            Parameters = parameters;
            Status = ExportStatus.Scheduled;
            IsInCriticalPerformances = false;
            Statistics.ResetStatistics();

            AttachRecordedStreamEventHandlers();

            unrecoverableErrorReceived = false;
            // With zero configured attempts, any failure leads straight to Failed.
            canWeRetryAfterFailure = Parameters.RetryAttemptsOnFailure > 0;
            inputFpsFromStatistics = 0;
            lastErrorCodeReceived = 0;
            percentageBeforeRetry = 0;
            streamDurationBeforeRetry = TimeSpan.Zero;
            consecutiveWriteErrors = 0;

            // Null means no remaining-time estimate yet. The statistics handler only subtracts
            // from an existing value, so it keeps this null until the player reports a
            // RemainingTime.
            Statistics.RemainingTime = null;
        }

        public ExportProcess ParentExportProcess { get; private set; }

        public ExportTaskParameters Parameters { get; private set; }

        public ExportStatus Status { get; private set; }

        public bool IsInCriticalPerformances { get; private set; }

        public bool IsRecordedStreamExpired { get; private set; }

        public bool IsRecordedStreamPrivilegeLost { get; private set; }

        public ExportStatistics Statistics { get; private set; }

        /// <summary>
        /// Valid only from Scheduled or Retrying; any other status is logged as a warning and
        /// ignored. The timestamp query and the player start happen on a continuation, so Start
        /// returns while the task is already InProgress. Failures inside the continuation set
        /// Failed but are never rethrown to the caller.
        /// </summary>
        public void Start()
        {
            try
            {
                if (Parameters != null && Parameters.RecordedStream != null)
                {
                    if (Status == ExportStatus.Scheduled || Status == ExportStatus.Retrying)
                    {
                        log.InfoFormat(Strings.ExportTaskStarting, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);

                        // Frees the player left over from an earlier attempt. On a retry the task
                        // is still holding it, because SetStatus does not release the player for
                        // Retrying.
                        ReleaseExportPlayer();

                        Statistics.UtcStartTime = DateTime.UtcNow;
                        // The status becomes InProgress before the asynchronous query finishes, so
                        // a second Start call in the meantime is rejected as already started.
                        SetStatus(ExportStatus.InProgress);

                        Parameters.RecordedStream.GetRecordingTimestamps(Parameters.StartTime, Parameters.StopTime, TimeSpan.Zero).ContinueWith(t =>
                        {
                            try
                            {
                                // An answered query that returns no timestamps means the range
                                // holds no footage. The task then completes without creating a
                                // player. If the query fails or gets no answer, the code still
                                // tries to export. If the query task itself faulted, t.Result
                                // throws and the catch below marks the task Failed.
                                if (t.Result.CommandSent && t.Result.AnswerReceived && t.Result.Timestamps.Length == 0)
                                {
                                    // The task keeps Completed or CompletedWithWarnings, depending
                                    // on whether an earlier attempt hit critical performance.
                                    SetStatus(IsInCriticalPerformances ? ExportStatus.CompletedWithWarnings : ExportStatus.Completed);
                                }
                                else
                                {
                                    // Decoding stays off the GPU for export players.
                                    var parameters = new ExportPlayerParameters() { GpuDecoding = CodecsGpuCoding.None };
                                    exportPlayer = Parameters.RecordedStream.CreateExportPlayer(parameters);
                                    if (exportPlayer == null)
                                    {
                                        throw new Exception(string.Format(Strings.ExportTaskCannotCreateIArchiveCamera, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name));
                                    }
                                    // Handlers must be attached before the player starts, so its
                                    // start, stop and error events are not missed.
                                    AttachPlayerEventHandlers();
                                    exportPlayer.Start(Parameters.DownloadParameters, Parameters.StartTime, Parameters.StopTime);        
                                }


                            }
                            catch (Exception ex)
                            {
                                string taskId = (Parameters != null) ? Parameters.TaskId : "unknown";
                                string cameraName = (Parameters != null && Parameters.Device != null) ? Parameters.Device.Name : "unknown";
                                string recordingName = (Parameters != null && Parameters.RecordedStream != null) ? Parameters.RecordedStream.Name : "unknown";
                                log.Error(string.Format(Strings.ExportTaskStartFailed, taskId, cameraName, recordingName), ex);
                                SetStatus(ExportStatus.Failed, ex);
                            }
                        });

                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format(Strings.ExportTaskCannotStartBecauseAlreadyStarted, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name));
                    }
                }
                else
                {
                    throw new NotInitException(Strings.ExportTaskCannotStartBecauseNotInit);
                }
            }
            catch (InvalidOperationException ex)
            {
                log.WarnFormat("{0}. {1}", ex.Message, ex);
            }
            catch (Exception ex)
            {
                string taskId = (Parameters != null) ? Parameters.TaskId : "unknown";
                string cameraName = (Parameters != null && Parameters.Device != null) ? Parameters.Device.Name : "unknown";
                string recordingName = (Parameters != null && Parameters.RecordedStream != null) ? Parameters.RecordedStream.Name : "unknown";
                log.Error(string.Format(Strings.ExportTaskStartFailed, taskId, cameraName, recordingName), ex);
                SetStatus(ExportStatus.Failed, ex);
                throw;
            }

        }

        /// <summary>
        /// A running player cannot become Aborted directly. The task goes to Aborting and stops the
        /// player, and exportPlayer_OnStop then moves Aborting to Aborted. Other statuses are
        /// aborted immediately. Aborting, Aborted and AbortFailed fall through the switch, so
        /// calling Abort again has no effect.
        /// </summary>
        public void Abort()
        {
            try
            {
                if (Parameters != null)
                {
                    switch (Status)
                    {
                        case ExportStatus.Scheduled:
                        case ExportStatus.Completed:
                        case ExportStatus.CompletedWithWarnings:
                        case ExportStatus.Failed:
                            SetStatus(ExportStatus.Aborted);
                            break;
                        case ExportStatus.InProgress:
                        case ExportStatus.InProgressWithWarnings:
                            // The retry countdown is stopped first, so a pending tick cannot call
                            // Retry while the abort is in progress.
                            retryAfterFailureTimer.Enabled = false;
                            SetStatus(ExportStatus.Aborting);
                            // A local copy is used because another thread can set the field to
                            // null through ReleaseExportPlayer.
                            var player = exportPlayer;
                            if (player != null) { player.Stop(); }
                            break;
                        case ExportStatus.Retrying:
                            // A retrying task has no running player to wait for, so it is aborted
                            // at once. Disabling the timer keeps a later tick from restarting it.
                            retryAfterFailureTimer.Enabled = false;
                            SetStatus(ExportStatus.Aborted);
                            break;
                    }
                }
                else
                {
                    throw new NotInitException(Strings.ExportTaskCannotAbortBecauseNotInit);
                }
            }
            catch (Exception ex)
            {
                // The countdown is stopped before AbortFailed is recorded, so a failed abort never
                // leads to an automatic retry.
                retryAfterFailureTimer.Enabled = false;
                string taskId = (Parameters != null) ? Parameters.TaskId : "unknown";
                string cameraName = (Parameters != null && Parameters.Device != null) ? Parameters.Device.Name : "unknown";
                string recordingName = (Parameters != null && Parameters.RecordedStream != null) ? Parameters.RecordedStream.Name : "unknown";
                log.Error(string.Format(Strings.ExportTaskAbortFailed, taskId, cameraName, recordingName), ex);
                SetStatus(ExportStatus.AbortFailed, ex);
                throw;
            }
        }

        /// <summary>
        /// Called by the countdown timer or on reconnection while Status is Retrying; Start then
        /// accepts it. Stream formats resume from the last written frame. Image formats delete
        /// their output and export the whole range again.
        /// </summary>
        public void Retry()
        {
            try
            {
                string message;

                if (Parameters != null)
                {
                    switch (Parameters.DownloadParameters.FormatParameters.FormatType)
                    {
                        case FormatsType.Avi:
                            // DateTime.MinValue means no frame was written in any attempt, so
                            // StartTime keeps its original value. Otherwise the next export begins
                            // at the last downloaded frame, and the percentage and duration
                            // offsets saved by PrepareTaskForRetry still apply.
                            if (Statistics.LastDownloadedUtcFrameTime != DateTime.MinValue)
                            {
                                Parameters.StartTime = Statistics.LastDownloadedUtcFrameTime;
                            }
                            break;
                        case FormatsType.Wmv:
                        case FormatsType.Mp4:
                        case FormatsType.Spark:
                        case FormatsType.Mov3Gp:
                        case FormatsType.Ts:
                            if (Statistics.LastDownloadedUtcFrameTime != DateTime.MinValue)
                            {
                                Parameters.StartTime = Statistics.LastDownloadedUtcFrameTime;
                            }
                            break;
                        case FormatsType.Sim:
                            if (Statistics.LastDownloadedUtcFrameTime != DateTime.MinValue)
                            {
                                Parameters.StartTime = Statistics.LastDownloadedUtcFrameTime;
                            }
                            break;
                        case FormatsType.Jpeg:
                        case FormatsType.Tiff:
                        case FormatsType.Bitmap:
                        case FormatsType.Png:
                        case FormatsType.Gif:
                        default:
                            // For image formats, Filename is treated as a folder, and it is
                            // deleted recursively with all frames already written. The saved
                            // offsets are then cleared, so progress restarts at zero for a full
                            // re-export.
                            if (System.IO.Directory.Exists(Parameters.DownloadParameters.FormatParameters.Filename))
                            {
                                System.IO.Directory.Delete(Parameters.DownloadParameters.FormatParameters.Filename, true);
                            }

                            percentageBeforeRetry = 0.0;
                            streamDurationBeforeRetry = TimeSpan.Zero;
                            consecutiveWriteErrors = 0;
                            break;
                    }
                }
                else
                {
                    throw new NotInitException(Strings.ExportTaskCannotAbortBecauseNotInit);
                }

                log.WarnFormat(Strings.ExportTaskStartRetrying, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name, Statistics.RetryAttempt);
                message = string.Format(Strings.ExportProcessStartRetrying, Parameters.ExportProcessName, Parameters.Device.Name, Statistics.RetryAttempt);
                FireOnExportMessageAdded(ExportMessageType.Warning, message);

                // Start checks the status itself. If the task is no longer Retrying, it throws
                // InvalidOperationException, which the first catch below only logs.
                Start();
            }
            catch (InvalidOperationException ex)
            {
                log.WarnFormat("{0}. {1}", ex.Message, ex);
            }
            catch (Exception ex)
            {
                string taskId = (Parameters != null) ? Parameters.TaskId : "unknown";
                string cameraName = (Parameters != null && Parameters.Device != null) ? Parameters.Device.Name : "unknown";
                string recordingName = (Parameters != null && Parameters.RecordedStream != null) ? Parameters.RecordedStream.Name : "unknown";
                log.Error(string.Format(Strings.ExportTaskRetryFailed, taskId, cameraName, recordingName), ex);
                SetStatus(ExportStatus.Failed, ex);
                throw;
            }

        }

        #endregion

        #region Private Properties & Methods

        /// <summary>
        /// Every subscription here is mirrored in DetachPlayerEventHandlers. Both must change
        /// together, or a released player would keep calling into this task.
        /// </summary>
        private void AttachPlayerEventHandlers()
        {
            if (exportPlayer != null)
            {
                exportPlayer.OnStart += exportPlayer_OnStart;
                exportPlayer.OnStop += exportPlayer_OnStop;
                exportPlayer.OnStatusChanged += exportPlayer_OnStatusChanged;
                exportPlayer.OnStatisticsUpdated += exportPlayer_OnStatisticsUpdated;
                exportPlayer.OnError += exportPlayer_OnError;
                exportPlayer.OnDownloadStatisticsUpdated += exportPlayer_OnDownloadStatisticsUpdated;
                exportPlayer.OnDownloadCriticalPerformances += exportPlayer_OnDownloadCriticalPerformances;
                exportPlayer.OnDownloadPausedForCriticalPerformances += exportPlayer_OnDownloadPausedForCriticalPerformances;
                exportPlayer.OnDownloadResumedForCriticalPerformances += exportPlayer_OnDownloadResumedForCriticalPerformances;
                exportPlayer.OnDownloadError += exportPlayer_OnDownloadError;
            }
        }

        private void DetachPlayerEventHandlers()
        {
            if (exportPlayer != null)
            {
                exportPlayer.OnStart -= exportPlayer_OnStart;
                exportPlayer.OnStop -= exportPlayer_OnStop;
                exportPlayer.OnStatusChanged -= exportPlayer_OnStatusChanged;
                exportPlayer.OnStatisticsUpdated -= exportPlayer_OnStatisticsUpdated;
                exportPlayer.OnError -= exportPlayer_OnError;
                exportPlayer.OnDownloadStatisticsUpdated -= exportPlayer_OnDownloadStatisticsUpdated;
                exportPlayer.OnDownloadCriticalPerformances -= exportPlayer_OnDownloadCriticalPerformances;
                exportPlayer.OnDownloadPausedForCriticalPerformances -= exportPlayer_OnDownloadPausedForCriticalPerformances;
                exportPlayer.OnDownloadResumedForCriticalPerformances -= exportPlayer_OnDownloadResumedForCriticalPerformances;
                exportPlayer.OnDownloadError -= exportPlayer_OnDownloadError;
            }
        }

        /// <summary>
        /// Runs on every player start, including after a retry. It keeps the attempt counter, so a
        /// failure of this attempt may be retried only while attempts are left, and clears the
        /// error state left by the previous attempt.
        /// </summary>
        private void exportPlayer_OnStart(object sender, EventArgs e)
        {
            unrecoverableErrorReceived = false;
            canWeRetryAfterFailure = Statistics.RetryAttempt < Parameters.RetryAttemptsOnFailure;
            inputFpsFromStatistics = 0;
            lastErrorCodeReceived = 0;
        }

        /// <summary>
        /// Decides the next status after every player stop. IsFaulted is read before the work moves
        /// to a pool task, because SetStatus can release the player and set the field to null
        /// before that task reads it. Example: with RetryAttemptsOnFailure 3, a fault while
        /// canWeRetryAfterFailure is true schedules a retry. Once RetryAttempt reaches 3,
        /// ManageMediaSourceError sets the flag false and the task fails.
        /// </summary>
        private void exportPlayer_OnStop(object sender, EventArgs e)
        {
            bool isPlayerFaulted = exportPlayer.IsFaulted;
            // A stopped player makes the privilege grace period meaningless, so the timer is
            // cancelled before it can fail the task again.
            exportPrivilegeLostTimer.Enabled = false;

            Task.Factory.StartNew(() =>
            {
                // A faulted stop during an abort is not treated as a failure; it still ends as
                // Aborted in the branch below.
                if ((unrecoverableErrorReceived || isPlayerFaulted) && Status != ExportStatus.Aborting)
                {
                    if (canWeRetryAfterFailure)
                    {
                        // The first failure, at attempt 0, produces no message here. Later
                        // failures report which attempt failed before the next one is scheduled.
                        if (Statistics.RetryAttempt > 0)
                        {
                            log.WarnFormat(Strings.ExportTaskFailedAfterRetryAttempt, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name, Statistics.RetryAttempt);
                            var message = string.Format(Strings.ExportProcessFailedAfterRetryAttempt, Parameters.ExportProcessName, Parameters.Device.Name, Statistics.RetryAttempt);
                            FireOnExportMessageAdded(ExportMessageType.Warning, message);   
                        }
                        PrepareTaskForRetry();
                        SetStatus(ExportStatus.Retrying);
                    }
                    else
                    {
                        // The all-attempts-failed message appears only if retries were allowed and
                        // at least one was made. Failures that cannot be retried already produced
                        // their own message in ManageMediaSourceError.
                        if (Parameters.RetryAttemptsOnFailure > 0 && Statistics.RetryAttempt > 0)
                        {
                            log.ErrorFormat(Strings.ExportTaskFailedAfterRetryingAllTheAttempts, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name, Statistics.RetryAttempt);
                            var message = string.Format(Strings.ExportProcessFailedAfterAllAttempts, Parameters.ExportProcessName, Parameters.Device.Name, Statistics.RetryAttempt);
                            FireOnExportMessageAdded(ExportMessageType.Error, message);   
                        }
                        retryAfterFailureTimer.Enabled = false;
                        SetStatus(ExportStatus.Failed);
                    }
                }
                else if (Status == ExportStatus.Aborting)
                {
                    retryAfterFailureTimer.Enabled = false;
                    SetStatus(ExportStatus.Aborted);
                }
                else if (Status == ExportStatus.InProgressWithWarnings || Status == ExportStatus.InProgress)
                {
                    if (AreWeAtTheEndOfTheExport())
                    {
                        retryAfterFailureTimer.Enabled = false;
                        SetStatus(IsInCriticalPerformances ? ExportStatus.CompletedWithWarnings : ExportStatus.Completed);
                    }
                    else
                    {
                        if (Statistics.RetryAttempt < Parameters.RetryAttemptsOnFailure)
                        {
                            if (Statistics.RetryAttempt == 0)
                            {
                                log.ErrorFormat(Strings.ExportTaskFailedBecauseAppWhereStopped, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
                                var message = string.Format(Strings.ExportProcessFailedBecauseAppWhereStopped, Parameters.ExportProcessName, Parameters.Device.Name);
                                FireOnExportMessageAdded(ExportMessageType.Error, message);   
                            }
                            PrepareTaskForRetry();
                            SetStatus(ExportStatus.Retrying);
                        }
                        else
                        {
                            if (Parameters.RetryAttemptsOnFailure > 0)
                            {
                                log.ErrorFormat(Strings.ExportTaskFailedAfterRetryingAllTheAttempts, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name, Statistics.RetryAttempt);
                                var message = string.Format(Strings.ExportProcessFailedAfterAllAttempts, Parameters.ExportProcessName, Parameters.Device.Name, Statistics.RetryAttempt);
                                FireOnExportMessageAdded(ExportMessageType.Error, message);   
                            }
                            else
                            {
                                log.ErrorFormat(Strings.ExportTaskFailedBecauseAppWhereStopped, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
                                var message = string.Format(Strings.ExportProcessFailedBecauseAppWhereStopped, Parameters.ExportProcessName, Parameters.Device.Name);
                                FireOnExportMessageAdded(ExportMessageType.Error, message);   
                            }
                            retryAfterFailureTimer.Enabled = false;
                            SetStatus(ExportStatus.Failed);
                        }
                    }
                }
                else
                {
                    retryAfterFailureTimer.Enabled = false;
                    SetStatus(ExportStatus.Failed);
                }
            });
        }

        /// <summary>
        /// Only Faulted matters here. It marks the failure as unrecoverable, so that OnStop takes
        /// the failure branch even if no error event arrived.
        /// </summary>
        void exportPlayer_OnStatusChanged(object sender, Media.StatusArgs e)
        {
            MediaSourceStatus newStatus = e.NewStatus;
            switch (newStatus)
            {
                case MediaSourceStatus.Faulted: unrecoverableErrorReceived = true; break;
            }
        }

        /// <summary>
        /// Bandwidth goes straight into the public statistics. The stream rate is only kept in a
        /// private field.
        /// </summary>
        private void exportPlayer_OnStatisticsUpdated(object sender, Media.StatisticsArgs e)
        {
            Statistics.AcquisitionBandwidth = e.Bandwidth;
            inputFpsFromStatistics = e.StreamFps;
        }

        /// <summary>
        /// Player errors and download errors share ManageMediaSourceError. Download errors first
        /// run their drive check in exportPlayer_OnDownloadError.
        /// </summary>
        private void exportPlayer_OnError(object sender, Media.MediaSourceErrorArgs e)
        {
            ManageMediaSourceError(e);
        }

        /// <summary>
        /// Merges the player's per-attempt figures with the offsets saved before a retry, then
        /// raises OnExportStatisticsUpdated. Any exception inside is swallowed, so a bad update
        /// never reaches the player's event thread.
        /// </summary>
        void exportPlayer_OnDownloadStatisticsUpdated(object sender, Media.DownloadStatisticsArgs e)
        {
            try
            {
                Statistics.WriteSpeed = e.WriteBandwidth;
                // Multiplies by 8, then divides by 1024. Example: a WriteSpeed of 512 gives a
                // WriteBandwidth of 4.
                Statistics.WriteBandwidth = (Statistics.WriteSpeed * 8) / 1024;
                // Scales the attempt's own percentage by the share left after the retry point and
                // adds the percentage saved before it. Example: 40 percent reached before the retry
                // and 50 reported now gives 40 + (60 / 100) * 50 = 70. With no retry the reported
                // value passes through unchanged.
                Statistics.Percentage = percentageBeforeRetry + ((100.0 - percentageBeforeRetry) / 100.0) * e.Percentage;
                Statistics.StreamDuration = streamDurationBeforeRetry + e.DownloadedStreamDuration;
                if (e.LastDownloadedUtcFrameTime != DateTime.MinValue)
                {
                    // Only a frame time that actually advances counts as progress. It resets the
                    // write-error streak and becomes the resume point that Retry uses.
                    if (e.LastDownloadedUtcFrameTime != Statistics.LastDownloadedUtcFrameTime)
                    {
                        consecutiveWriteErrors = 0;
                        Statistics.LastDownloadedUtcFrameTime = e.LastDownloadedUtcFrameTime;
                    }
                }
                Statistics.LastDownloadedFrameIndex = e.LastDownloadedFrameIndex;

                Statistics.ElapsedTime = DateTime.UtcNow - Statistics.UtcStartTime;
                if (e.RemainingTime != null)
                {
                    Statistics.RemainingTime = e.RemainingTime.Value;
                }
                else
                {
                    // Without a player estimate, the written stream duration is subtracted from
                    // the previous estimate. A null estimate stays null, and an overflow is caught
                    // and turns it into null.
                    try
                    {
                        Statistics.RemainingTime = Statistics.RemainingTime - TimeSpan.FromMilliseconds(Statistics.StreamDuration.TotalMilliseconds);
                    }
                    catch (Exception)
                    {
                        Statistics.RemainingTime = null;
                    }
                }

                FireOnExportStatisticsUpdated();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Once critical performance is reported, IsInCriticalPerformances stays true for the rest
        /// of the task, so the final status becomes CompletedWithWarnings instead of Completed.
        /// </summary>
        void exportPlayer_OnDownloadCriticalPerformances(object sender, Media.DownloadCriticalPerformancesArgs e)
        {
            IsInCriticalPerformances = true;
            SetStatus(ExportStatus.InProgressWithWarnings);
            FireOnExportCriticalPerformances();

            log.WarnFormat(Strings.ExportTaskCameraDownloadCriticalPerformances, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name, e.DownloadCriticalPerformancesSource, e.MaxQueueSize);
        }

        void exportPlayer_OnDownloadPausedForCriticalPerformances(object sender, Media.DownloadPausedForCriticalPerformancesArgs e)
        {
            log.DebugFormat(Strings.ExportTaskCameraDownloadPausedForCriticalPerformances, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name, e.PauseSource);
        }

        void exportPlayer_OnDownloadResumedForCriticalPerformances(object sender, EventArgs e)
        {
            log.DebugFormat(Strings.ExportTaskCameraDownloadResumedForCriticalPerformances, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
        }

        /// <summary>
        /// Before the normal error handling, one specific error code counts consecutive write
        /// failures. On the tenth in a row it checks the destination drive. If a removable or
        /// network drive is no longer ready, it reports that, marks the error unrecoverable and
        /// stops the export.
        /// </summary>
        void exportPlayer_OnDownloadError(object sender, Media.MediaSourceErrorArgs e)
        {
            if (e.ErrorCode == ReturnCodes.ERROR_FORMAT_WRITE_TO_FILE_FAILED)
            {
                consecutiveWriteErrors++;
                if (consecutiveWriteErrors >= 10)
                {
                    if (Parameters.DestinationDriveInfo != null)
                    {
                        if (Parameters.DestinationDriveInfo.DriveType == DriveType.Removable || Parameters.DestinationDriveInfo.DriveType == DriveType.Network)
                        {
                            if (!Parameters.DestinationDriveInfo.IsReady)
                            {
                                // Shows the drive label to the user and logs the drive's root and
                                // type.
                                log.ErrorFormat(Strings.ExportTaskFailedBecauseDestinationDeviceIsNotAvailable, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name, Parameters.DestinationDriveInfo.RootDirectory, Parameters.DestinationDriveInfo.DriveType);
                                FireOnExportMessageAdded(ExportMessageType.Error, string.Format(Strings.ExportProcessFailedBecauseDestinationDeviceIsNotAvailable, Parameters.ExportProcessName, Parameters.Device.Name, Parameters.DestinationDriveInfo.VolumeLabel));
                                // Setting the flag before ManageMediaSourceError runs suppresses
                                // its generic error message, so the user sees only the drive
                                // message. OnStop then treats the stop as a failure.
                                unrecoverableErrorReceived = true;
                                try { exportPlayer.StopExport(); }
                                catch (Exception) { }
                            }
                        }
                    }
                }
            }

            // Every download error, including the one counted above, still goes through the shared
            // error handling.
            ManageMediaSourceError(e);
        }

        /// <summary>
        /// Module events fire for every resource in the module, so Module_OnResourceExpire filters
        /// by the stream's Uid. If Module is null, expiry is never observed for this task.
        /// </summary>
        private void AttachRecordedStreamEventHandlers()
        {
            if (Parameters != null && Parameters.RecordedStream != null)
            {
                Parameters.RecordedStream.OnIsConnectedChanged += RecordedStream_OnIsConnectedChanged;
                Parameters.RecordedStream.OnExportPrivilegeChanged += RecordedStream_OnExportPrivilegeChanged;
                if (Parameters.RecordedStream.Module != null)
                {
                    Parameters.RecordedStream.Module.OnResourceExpire += Module_OnResourceExpire;
                }
            }
        }

        private void DetachRecordedStreamEventHandlers()
        {
            if (Parameters != null && Parameters.RecordedStream != null)
            {
                Parameters.RecordedStream.OnIsConnectedChanged -= RecordedStream_OnIsConnectedChanged;
                Parameters.RecordedStream.OnExportPrivilegeChanged -= RecordedStream_OnExportPrivilegeChanged;
                if (Parameters.RecordedStream.Module != null)
                {
                    Parameters.RecordedStream.Module.OnResourceExpire -= Module_OnResourceExpire;
                }
            }
        }

        /// <summary>
        /// Only disconnections that are not local removals are acted on. A running export reports
        /// the camera as unreachable, with the unrecoverable flag set, and stops. A task waiting to
        /// retry shows -1 as its retrying time, which marks a wait for reconnection. Reconnection
        /// of a retrying task retries at once instead of waiting for the countdown.
        /// </summary>
        private void RecordedStream_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            if (e.Entity is IRecordedStream)
            {
                var streamAsIRecordedStream = e.Entity as IRecordedStream;
                if (streamAsIRecordedStream.IsConnected)
                {
                    // Retrying requires the previous player to have fully stopped, so the new
                    // attempt does not overlap it. The player is still present because the
                    // Retrying status does not release it.
                    if (Status == ExportStatus.Retrying && exportPlayer.IsStopped)
                    {
                        log.InfoFormat(Strings.ExportTaskRetryingOnCameraReady, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);

                        retryAfterFailureTimer.Enabled = false;
                        // Zero replaces any countdown or the -1 wait marker before the immediate
                        // retry.
                        Statistics.RetryingTime = TimeSpan.Zero;
                        FireOnExportStatisticsUpdated();

                        try
                        {
                            // Retry logs its own failures and rethrows them; they are swallowed
                            // here so the stream's event source is not disturbed.
                            Retry();
                        }
                        catch (Exception) { }
                    }
                }
                else
                {
                    if (!streamAsIRecordedStream.IsLocallyRemoved)
                    {
                        // A disconnection handles the failure itself, so the privilege grace timer
                        // is cancelled.
                        exportPrivilegeLostTimer.Enabled = false;

                        if (Status == ExportStatus.InProgress || Status == ExportStatus.InProgressWithWarnings)
                        {
                            if (!exportPlayer.IsStopped && !exportPlayer.IsStopping)
                            {
                                try
                                {
                                    log.ErrorFormat(Strings.ExportTaskFailedBecauseCameraIsUnreachable, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
                                    // Error handling runs before the stop, so
                                    // unrecoverableErrorReceived and canWeRetryAfterFailure are
                                    // set when OnStop reads them. This code is not in the
                                    // non-retryable list, so a retry still follows if attempts
                                    // remain.
                                    ManageMediaSourceError(new Media.MediaSourceErrorArgs(ReturnCodes.S_UNREACHABLE, "Camera is unreachable.", true));
                                    exportPlayer.StopExport();
                                }
                                catch (Exception) { }
                            }
                        }

                        if (Status == ExportStatus.Retrying && exportPlayer.IsStopped)
                        {
                            retryAfterFailureTimer.Enabled = false;
                            // -1 seconds is the marker for a countdown stopped until the stream
                            // reconnects. The same value is used in PrepareTaskForRetry.
                            Statistics.RetryingTime = TimeSpan.FromSeconds(-1);
                            FireOnExportStatisticsUpdated();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loss of privilege is acted on only while the stream is connected, and only after the
        /// grace timer runs out. A disconnection within that time cancels the timer and takes the
        /// unreachable path instead. Regaining the privilege does not stop a running timer.
        /// </summary>
        private void RecordedStream_OnExportPrivilegeChanged(object sender, PrivilegeChangedEventArgs e)
        {
            if (!e.IsAcquired && Parameters.RecordedStream != null && Parameters.RecordedStream.IsConnected)
            {
                exportPrivilegeLostTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Handles expiry of the exported stream only. It is matched by Uid and ignored when the
        /// resource was removed locally. A scheduled or retrying task fails at once. A running one
        /// reports a non-retryable error before stopping, so OnStop chooses Failed.
        /// </summary>
        private void Module_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            if (!e.Resource.IsLocallyRemoved)
            {
                var recordedStream = e.Resource as IRecordedStream;
                if (recordedStream != null && recordedStream.Uid == Parameters.RecordedStream.Uid)
                {
                    exportPrivilegeLostTimer.Enabled = false;
                    // This flag is never cleared once set, not even by Initialize.
                    IsRecordedStreamExpired = true;
                    switch (Status)
                    {
                        case ExportStatus.Scheduled:
                            SetStatus(ExportStatus.Failed);
                            break;
                        case ExportStatus.Retrying:
                            retryAfterFailureTimer.Enabled = false;
                            SetStatus(ExportStatus.Failed);
                            break;
                        case ExportStatus.InProgress:
                        case ExportStatus.InProgressWithWarnings:
                            if (!exportPlayer.IsStopped && !exportPlayer.IsStopping)
                            {
                                try
                                {
                                    // This code is in ManageMediaSourceError's non-retryable list,
                                    // so canWeRetryAfterFailure becomes false. The error is also
                                    // flagged unrecoverable, so OnStop goes to Failed without a
                                    // retry.
                                    ManageMediaSourceError(new Media.MediaSourceErrorArgs(ReturnCodes.E_ITEMBLOCKED, "Recorded stream expired.", true));
                                    exportPlayer.Stop();
                                }
                                catch (Exception) { }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a pool thread when the 30-second grace period ends. It follows the same
        /// per-status pattern as resource expiry, using a non-retryable code that yields the
        /// lost-privilege message.
        /// </summary>
        private void ExportPrivilegeLostTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is disabled first, so it acts as a one-shot.
            exportPrivilegeLostTimer.Enabled = false;

            IsRecordedStreamPrivilegeLost = true;
            switch (Status)
            {
                case ExportStatus.Scheduled:
                    SetStatus(ExportStatus.Failed);
                    break;
                case ExportStatus.Retrying:
                    retryAfterFailureTimer.Enabled = false;
                    SetStatus(ExportStatus.Failed);
                    break;
                case ExportStatus.InProgress:
                case ExportStatus.InProgressWithWarnings:
                    if (!exportPlayer.IsStopped && !exportPlayer.IsStopping)
                    {
                        try
                        {
                            ManageMediaSourceError(new Media.MediaSourceErrorArgs(ReturnCodes.E_EXPORTNOTPOSSIBLE, "Recorded stream export privilege lost.", true));
                            exportPlayer.Stop();
                        }
                        catch (Exception) { }
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs every second while a retry is pending. Example: with a RetryInterval of 30 seconds
        /// and 12 seconds passed, RetryingTime shows 18 seconds. After more than 30 seconds the
        /// timer stops and Retry runs, unless the task is aborting.
        /// </summary>
        void retryAfterFailureTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            TimeSpan timeSpan = DateTime.UtcNow - retryAfterFailureStartTime;
            // The comparison is strictly greater than, so the retry fires on the first tick after
            // the interval has passed.
            if (timeSpan > Parameters.RetryInterval)
            {
                retryAfterFailureTimer.Enabled = false;
                Statistics.RetryingTime = TimeSpan.Zero;
                if (Status != ExportStatus.Aborting)
                {
                    FireOnExportStatisticsUpdated();
                    try
                    {
                        Retry();
                    }
                    catch (Exception) { }
                }
            }
            else
            {
                Statistics.RetryingTime = Parameters.RetryInterval - timeSpan;
                FireOnExportStatisticsUpdated();
            }
        }

        /// <summary>
        /// Does nothing if the status is unchanged, so repeated calls raise no duplicate events.
        /// Completed, CompletedWithWarnings, Aborted, AbortFailed and Failed zero the rate figures,
        /// raise a final statistics update and release the player. The player is released, waiting
        /// for it to stop, before Status changes and OnExportStatusChanged carries the old and new
        /// values.
        /// </summary>
        private void SetStatus(ExportStatus newStatus, Exception exception = null)
        {
            if (Status != newStatus)
            {
                bool releaseExportPlayer = false;
                switch (newStatus)
                {
                    case ExportStatus.InProgress:
                        log.InfoFormat(Strings.ExportTaskInProgress, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
                        break;
                    case ExportStatus.InProgressWithWarnings:
                        // InProgressWithWarnings is logged only when critical performance caused
                        // it.
                        if (IsInCriticalPerformances)
                        {
                            log.WarnFormat(Strings.ExportTaskInProgressWithWarning, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
                        }
                        break;
                    case ExportStatus.Completed:
                        releaseExportPlayer = true;
                        // Terminal success always shows 100 percent, whatever the last reported
                        // progress was.
                        Statistics.Percentage = 100.0;
                        log.InfoFormat(Strings.ExportTaskCompleted, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
                        break;
                    case ExportStatus.CompletedWithWarnings:
                        releaseExportPlayer = true;
                        Statistics.Percentage = 100.0;
                        log.WarnFormat(Strings.ExportTaskCompletedWithWarnings, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
                        break;
                    case ExportStatus.Aborting:
                        log.InfoFormat(Strings.ExportTaskAborting, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
                        break;
                    case ExportStatus.Aborted:
                        releaseExportPlayer = true;
                        log.InfoFormat(Strings.ExportTaskAborted, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
                        break;
                    case ExportStatus.AbortFailed:
                        releaseExportPlayer = true;
                        if (exception != null)
                        {
                            log.Error(string.Format(Strings.ExportTaskAbortFailed, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name), exception);
                        }
                        else
                        {
                            log.ErrorFormat(Strings.ExportTaskAbortFailed, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
                        }
                        break;
                    case ExportStatus.Retrying:
                        log.WarnFormat(Strings.ExportTaskRetrying, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
                        break;
                    case ExportStatus.Failed:
                        releaseExportPlayer = true;
                        if (exception != null)
                        {
                            log.Error(string.Format(Strings.ExportTaskFailed, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name), exception);
                        }
                        else
                        {
                            log.ErrorFormat(Strings.ExportTaskFailed, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
                        }
                        break;
                }

                if (releaseExportPlayer)
                {
                    Statistics.AcquisitionBandwidth = 0.0;
                    Statistics.WriteSpeed = 0.0;
                    Statistics.WriteBandwidth = 0.0;
                    // Elapsed time is measured from the start of the latest attempt, because Start
                    // resets UtcStartTime on every retry.
                    Statistics.ElapsedTime = DateTime.UtcNow - Statistics.UtcStartTime;
                    Statistics.RemainingTime = TimeSpan.Zero;
                    FireOnExportStatisticsUpdated();
                    ReleaseExportPlayer();
                }

                ExportStatus oldStatus = Status;
                Status = newStatus;
                FireOnExportStatusChanged(new ExportStatusChangedEventArgs(oldStatus, newStatus));
            }
        }

        /// <summary>
        /// Queries the remaining range from StartTime to StopTime again and waits for the answer on
        /// the calling thread. An answered query with no timestamps means nothing is left to
        /// export. If the query fails or returns footage, the last written frame must fall later
        /// than StopTime minus 10 seconds. Example: a last frame 5 seconds before StopTime returns
        /// true; 15 seconds before returns false.
        /// </summary>
        private bool AreWeAtTheEndOfTheExport()
        {
            if (Parameters != null && Parameters.RecordedStream != null)
            {
                try
                {
                    var getRecordingTimestampsTask = Parameters.RecordedStream.GetRecordingTimestamps(Parameters.StartTime, Parameters.StopTime, TimeSpan.Zero);
                    getRecordingTimestampsTask.Wait();
                    if (getRecordingTimestampsTask.Result.CommandSent && getRecordingTimestampsTask.Result.AnswerReceived && getRecordingTimestampsTask.Result.Timestamps.Length == 0)
                    {
                        return true;
                    }
                }
                catch (Exception) { }
            }
            
            double inputFps = 1;
            DateTime stopTimeLimit = Parameters.StopTime - TimeSpan.FromSeconds(NUMBER_OF_FRAMES_MISSING_TO_SET_EXPORT_FAULTED / inputFps);
            if (Statistics.LastDownloadedUtcFrameTime <= stopTimeLimit)
            {
                log.WarnFormat("AreWeAtTheEndOfTheExport() is FALSE. LastDownloadedUtcFrameTime = {0} - DownloadStopTime = {1} - stopTimeLimit = {2} - Task id = {3} for camera {4} [Encoder = {5}]", Statistics.LastDownloadedUtcFrameTime.ToString(Strings.DateTimeAccurateDebugStringFormat), Parameters.StopTime.ToString(Strings.DateTimeAccurateDebugStringFormat), stopTimeLimit.ToString(Strings.DateTimeAccurateDebugStringFormat), Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schedules the next attempt. The countdown runs only if the stream is connected;
        /// otherwise RetryingTime is -1, and RecordedStream_OnIsConnectedChanged starts the retry
        /// on reconnection. The current percentage and duration are saved as offsets for the next
        /// attempt's statistics.
        /// </summary>
        private void PrepareTaskForRetry()
        {
            retryAfterFailureTimer.Enabled = (Parameters.RecordedStream != null) ? Parameters.RecordedStream.IsConnected : false; //retry when the recorded stream re-connects the origina camera
            retryAfterFailureStartTime = DateTime.UtcNow;
            // The attempt counter goes up here, before Retry runs, so the retry messages show the
            // number of the attempt being started.
            Statistics.RetryAttempt++;
            Statistics.RetryingTime = (retryAfterFailureTimer.Enabled) ? Parameters.RetryInterval : TimeSpan.FromSeconds(-1);
            percentageBeforeRetry = Statistics.Percentage;
            streamDurationBeforeRetry = Statistics.StreamDuration;
            FireOnExportStatisticsUpdated();
        }

        /// <summary>
        /// Classifies every media error. Success codes are ignored. The listed codes, or a used-up
        /// retry budget, make the failure non-retryable. Only the first unrecoverable or
        /// non-retryable error gives the user a message; later ones are only logged. Retryable
        /// errors are logged as warnings. The unrecoverable flag is set last, which is what lets
        /// that first message through.
        /// </summary>
        private void ManageMediaSourceError(Media.MediaSourceErrorArgs e)
        {
            if (ReturnCodes.Succeded(e.ErrorCode))
                return;

            lastErrorCodeReceived = e.ErrorCode;
            // Example: with RetryAttemptsOnFailure 3, a code not in this list at RetryAttempt 2
            // stays retryable, but at RetryAttempt 3 it does not.
            canWeRetryAfterFailure = e.ErrorCode != ReturnCodes.E_FAIL &&
                                     e.ErrorCode != ReturnCodes.E_ARCHIVENOTPRESENT &&
                                     e.ErrorCode != ReturnCodes.E_VIDEOCORRUPTED &&
                                     e.ErrorCode != ReturnCodes.E_NOTENOUGHSPACELEFT &&
                                     e.ErrorCode != ReturnCodes.E_PATHTOOLONG &&
                                     e.ErrorCode != ReturnCodes.E_UNSUPPORTEDVIDEOCODEC &&
                                     e.ErrorCode != ReturnCodes.E_UNSUPPORTEDAUDIOCODEC &&
                                     e.ErrorCode != ReturnCodes.E_ACCESSDENIED &&
                                     e.ErrorCode != ReturnCodes.E_NOTENOUGHMEMORY &&
                                     e.ErrorCode != ReturnCodes.E_NOTPERMITTED &&
                                     e.ErrorCode != ReturnCodes.E_ITEMBLOCKED &&
                                     e.ErrorCode != ReturnCodes.E_ITEMUNBLOCKED &&
                                     e.ErrorCode != ReturnCodes.E_STREAMCHANGED &&
                                     e.ErrorCode != ReturnCodes.E_INVALID_LIVE_TOKEN &&
                                     e.ErrorCode != ReturnCodes.E_EXPORTNOTPOSSIBLE &&
                                     Statistics.RetryAttempt < Parameters.RetryAttemptsOnFailure;

            // Not enough bandwidth always produces its own message, even when the error can still
            // be retried.
            if (e.ErrorCode == ReturnCodes.E_NOTENOUGHBANDWIDTH)
            {
                var message = string.Format(Strings.ExportProcessFailedNotEnoughBandwidth, Parameters.ExportProcessName, Parameters.Device.Name, Parameters.RecordedStream.Name);
                FireOnExportMessageAdded(ExportMessageType.Error, message);
            }

            if (e.IsAnUnrecoverableError || !canWeRetryAfterFailure)
            {
                log.ErrorFormat(Strings.ExportTaskCameraDownloadError, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name, e.ErrorCode, e.ErrorDescription);
                // An unrecoverableErrorReceived flag that was already set, for example by the
                // drive check or a Faulted status, suppresses this message so the user sees one
                // error per failure.
                if (!unrecoverableErrorReceived)
                {
                    var message = string.Empty;
                    // Codes with no case below keep this generic template, filled with the process
                    // name and device name.
                    var messageTemplate = Strings.ExportProcessErrorFromCamera;

                    switch (e.ErrorCode)
                    {
                        case ReturnCodes.E_FAIL: messageTemplate = Strings.ExportProcessFailedNoWritePermission; break;
                        case ReturnCodes.E_NOTENOUGHSPACELEFT: messageTemplate = Strings.ExportProcessFailedBecauseNotEnoughSpaceLeft; break;
                        case ReturnCodes.E_PATHTOOLONG: messageTemplate = Strings.ExportProcessFailedDestinationPathTooLong; break;
                        case ReturnCodes.S_CANCEL: case ReturnCodes.S_WAIT:
                        case ReturnCodes.S_UNREACHABLE: messageTemplate = Strings.ExportProcessFailedBecauseAppWhereStopped; break;
                        case ReturnCodes.E_NOTENOUGHMEMORY: case ReturnCodes.E_ACCESSDENIED:
                        case ReturnCodes.E_NOTPERMITTED:
                            messageTemplate = Strings.ExportProcessFailedBecauseOutOfMemory;
                            if (!Environment.Is64BitProcess)
                            {
                                messageTemplate = string.Format("{0}\n{1}", messageTemplate, Strings.X86StreamsPerformancesWarningMessage);
                            }
                            break;
                        case ReturnCodes.E_UNSUPPORTEDVIDEOCODEC:
                            // VideoRaw is reported when the stream has no video. Otherwise the
                            // codec of the first video stream is shown, together with the display
                            // name of the chosen format.
                            VideoCodecIds videoCodecId = VideoCodecIds.VideoRaw;
                            if (exportPlayer.StreamInfo.HasVideo)
                            {
                                var firstVideoStream = exportPlayer.StreamInfo.VideoStreams.FirstOrDefault();
                                videoCodecId = firstVideoStream.Value.CodecId;
                            }
                            VideoExportFormatsType videoExportFormatsType = Parameters.DownloadParameters.FormatParameters.FormatType.ConvertToVideoExportFormatsType();
                            VideoExportFormatsTypeConverter videoExportFormatsTypeConverter = new VideoExportFormatsTypeConverter();
                            string formatAsString = videoExportFormatsTypeConverter.Convert(videoExportFormatsType, null, null, null) as string;
                            messageTemplate = Strings.ExportProcessFailedVideoCodecNotSupportedByFormat;
                            message = string.Format(messageTemplate, Parameters.ExportProcessName, Parameters.Device.Name, videoCodecId, formatAsString);
                            break;
                        case ReturnCodes.E_UNSUPPORTEDAUDIOCODEC:
                            AudioCodecIds audioCodecId = AudioCodecIds.None;
                            if (exportPlayer.StreamInfo.HasAudio)
                            {
                                audioCodecId = exportPlayer.StreamInfo.AudioStreams.FirstOrDefault().Value.CodecId;
                            }
                            VideoExportFormatsType exportFormatsType = Parameters.DownloadParameters.FormatParameters.FormatType.ConvertToVideoExportFormatsType();
                            VideoExportFormatsTypeConverter exportFormatsTypeConverter = new VideoExportFormatsTypeConverter();
                            string exportFormatAsString = exportFormatsTypeConverter.Convert(exportFormatsType, null, null, null) as string;
                            messageTemplate = Strings.ExportProcessFailedAudioCodecNotSupportedByFormat;
                            message = string.Format(messageTemplate, Parameters.ExportProcessName, Parameters.Device.Name, audioCodecId, exportFormatAsString);
                            break;
                        case ReturnCodes.E_ARCHIVENOTPRESENT: messageTemplate = Strings.ExportProcessFailedRecordingNotPresentAnymore; break;
                        case ReturnCodes.E_VIDEOCORRUPTED: messageTemplate = Strings.ExportProcessFailedRecordingCorrupted; break;
                        case ReturnCodes.E_ITEMBLOCKED: case ReturnCodes.E_ITEMUNBLOCKED: case ReturnCodes.E_STREAMCHANGED:
                        case ReturnCodes.E_INVALID_LIVE_TOKEN:
                            messageTemplate = Strings.ExportProcessFailedBecauseRecordedStreamIsExpired; break;
                        case ReturnCodes.E_EXPORTNOTPOSSIBLE: messageTemplate = Strings.ExportProcessFailedBecauseRecordedStreamExportPrivilegeWasLost; break;
                    }

                    // Only the codec cases build a complete message; all other templates are
                    // filled here with the process name and device name.
                    if (string.IsNullOrWhiteSpace(message))
                    {
                        message = string.Format(messageTemplate, Parameters.ExportProcessName, Parameters.Device.Name);
                    }

                    FireOnExportMessageAdded(ExportMessageType.Error, message);
                }
            }
            else
            {
                log.WarnFormat(Strings.ExportTaskCameraDownloadError, Parameters.TaskId, Parameters.Device.Name, Parameters.RecordedStream.Name, e.ErrorCode, e.ErrorDescription);
            }

            // This only sets the flag, never clears it, so one unrecoverable error decides the
            // failure branch in OnStop for the rest of the attempt.
            if (!unrecoverableErrorReceived && e.IsAnUnrecoverableError)
            {
                unrecoverableErrorReceived = e.IsAnUnrecoverableError;
            }
        }

        #endregion

        #region Events

        public event ExportStatusChangedDelegateHandle OnExportStatusChanged;
        public event ExportStatisticsUpdatedDelegateHandle OnExportStatisticsUpdated;
        public event ExportMessageDelegateHandle OnExportMessageAdded;
        public event EventHandler OnExportCriticalPerformances;

        /// <summary>
        /// Subscribers run on whichever thread changed the status: a pool task, a timer thread or a
        /// stream or player event thread.
        /// </summary>
        private void FireOnExportStatusChanged(ExportStatusChangedEventArgs args)
        {
            if (OnExportStatusChanged != null)
            {
                OnExportStatusChanged(this, args);
            }
        }

        private void FireOnExportStatisticsUpdated()
        {
            if (OnExportStatisticsUpdated != null)
            {
                OnExportStatisticsUpdated(this, new ExportStatisticsEventArgs(Statistics));
            }
        }

        /// <summary>
        /// The message time uses local time.
        /// </summary>
        private void FireOnExportMessageAdded(ExportMessageType exportMessageType, string message)
        {
            if (OnExportMessageAdded != null)
            {
                ExportMessage exportMessage = new ExportMessage(exportMessageType, DateTime.Now, message);
                OnExportMessageAdded(this, new ExportMessageEventArgs(exportMessage));
            }
        }

        private void FireOnExportCriticalPerformances()
        {
            if (OnExportCriticalPerformances != null)
            {
                OnExportCriticalPerformances(this, EventArgs.Empty);
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Handlers are detached first, so a player that is still stopping no longer calls into
        /// this task. The method waits for the stop, ignoring errors, then hands the player back to
        /// the recorded stream. Without Parameters or a stream it only drops the reference. Calling
        /// it again does nothing once exportPlayer is null.
        /// </summary>
        private void ReleaseExportPlayer()
        {
            DetachPlayerEventHandlers();
            if (exportPlayer != null)
            {
                if (!exportPlayer.IsStopped)
                {
                    try { exportPlayer.WaitForStop(); }
                    catch (Exception) { }
                }
                if (Parameters != null && Parameters.RecordedStream != null)
                {
                    Parameters.RecordedStream.ReleasePlayer(exportPlayer);
                }
                exportPlayer = null;
            }
        }

        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only once because of the disposed flag. It detaches the stream handlers, releases
        /// the player (which waits for it to stop), then unhooks and disposes both timers. It
        /// raises no status change, so a running export ends with no final status event.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    DetachRecordedStreamEventHandlers();
                    ReleaseExportPlayer();

                    retryAfterFailureTimer.Elapsed -= retryAfterFailureTimer_Elapsed;
                    retryAfterFailureTimer.Dispose();

                    exportPrivilegeLostTimer.Elapsed -= ExportPrivilegeLostTimer_Elapsed;
                    exportPrivilegeLostTimer.Dispose();
                }
                disposed = true;
            }
        }

        #endregion
    }
}
