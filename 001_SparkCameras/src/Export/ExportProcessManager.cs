/*
 * Keeps a list of export jobs, checks each new request against it, and starts jobs only while
 * fewer than the configured maximum are running. Callers enqueue, abort, query and remove jobs
 * through the public methods. One reader/writer lock guards the shared list. Each job is wrapped
 * in an InternalExportProcess whose events the manager handles. When a job reaches a status
 * outside the active set, the status handler starts the next scheduled job. Every event is passed
 * on to the message broker. Dispose detaches and disposes every job, then the locks, so no member
 * that takes a lock can be used afterwards.
 */
namespace Spark.Cameras.Export {

    #region Using

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;

    using log4net;

    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Linq;

    using Spark.Utils.Extensions;
    using Spark.Utils.CryptoService;

    using Spark.Cameras.Messaging;

    using Spark.Client.Sdk;
    using Spark.Directory.Cleaner.Services;
    using Spark.Interop.MediaData.Services;

    using Spark.Localization;

    #endregion

    /// <summary>
    /// Manages the export processes.
    /// </summary>
    public class ExportProcessManager : IExportProcessManager, IDisposable {

        /// <summary>
        /// Log instance.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ExportProcessManager));

        /// <summary>
        /// Messaging system broker.
        /// </summary>
        private readonly IMessageBroker broker;

        /// <summary>
        /// Factory that provides resources used for the export process download operation.
        /// </summary>
        private readonly IDownloadParametersFactory downloadParametersFactory;

        /// <summary>
        /// Service used to manage export processes destination folders.
        /// </summary>
        private readonly IDirectoryCleanerService directoryCleanerService;

        /// <summary>
        /// Encrypts / decrypts data using the Cryptography Service.
        /// </summary>
        private readonly ISimmetricCryptoService cryptoService;

        /// <summary>
        /// The client sdk factory
        /// </summary>
        private readonly IClientSdkFactory clientSdkFactory;

        /// <summary>
        /// List of export processes.
        /// </summary>
        private readonly List<InternalExportProcess> exportProcesses;

        /// <summary>
        /// Lock export processes in order to process concurrent calls to:
        /// - enqueue an export process
        /// - abort an export process
        /// - abort all export process
        /// - remove an export process
        /// - remove more than one export processes at one time
        /// - get an export process
        /// </summary>
        private readonly ReaderWriterLockSlim exportProcessesLock;

        /// <summary>
        /// Lock start export process in order to process concurrent calls to:
        /// - start an export process
        /// </summary>
        private readonly ReaderWriterLockSlim startExportProcessLock;

        /// <summary>
        /// Implements dispose
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the ExportProcessManager class.
        /// </summary>
        /// <param name="broker">The messaging system broker.</param>
        /// <param name="downloadParametersFactory">Resources factory used for the download operation.</param>
        /// <param name="directoryCleanerService">Service that cleans up the directories.</param>
        /// <param name="cryptoService">The crypto service.</param>
        /// <param name="clientSdkFactory">The client SDK factory.</param>
        public ExportProcessManager(IMessageBroker broker, IDownloadParametersFactory downloadParametersFactory, IDirectoryCleanerService directoryCleanerService, ISimmetricCryptoService cryptoService, IClientSdkFactory clientSdkFactory) {
            // The dependencies are stored only to be handed to every InternalExportProcess created
            // in EnqueueExportProcess; the manager itself uses just the broker.
            this.broker = broker;
            this.downloadParametersFactory = downloadParametersFactory;
            this.directoryCleanerService = directoryCleanerService;
            this.cryptoService = cryptoService;
            this.clientSdkFactory = clientSdkFactory;
            exportProcesses = new List<InternalExportProcess>();
            // Recursion support is required because lock-holding members call other lock-taking
            // members on the same thread. For example, EnqueueExportProcess holds the upgradeable
            // lock, then calls CanStartExportProcess (read lock), which reads
            // RunningExportProcessesCount (read lock again).
            exportProcessesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            // In the code shown, this lock is only ever taken in write mode, around the slot check
            // and start in EnqueueExportProcess and the next-job start in the status handler.
            startExportProcessLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            disposed = false;

            // Both paths start empty and are passed to Initialize of each job at enqueue time, so
            // they must be set before EnqueueExportProcess for a job to receive them; changing
            // them later does not affect jobs already queued.
            ExportPlayerPath = string.Empty;
            ExportPlayerLibsPath = string.Empty;
        }

        /// <summary>
        /// Gets or sets the path that points to export player.
        /// </summary>
        public string ExportPlayerPath { get; set; }

        /// <summary>
        /// Gets or sets the path that points to export player libs.
        /// </summary>
        public string ExportPlayerLibsPath { get; set; }

        /// <summary>
        /// Gets the export processes.
        /// </summary>
        public IEnumerable<ExportProcess> ExportProcesses {
            get {
                exportProcessesLock.EnterReadLock();
                try {
                    // ConvertAll copies the list under the read lock, and AsReadOnly wraps the
                    // copy, so later adds or removes do not change what the caller holds. The
                    // ExportProcess objects inside are the same instances the jobs update, so
                    // their status and statistics keep changing.
                    return exportProcesses.ConvertAll(iep => iep.ExportProcess).AsReadOnly();
                }
                finally {
                    exportProcessesLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Gets an indicator that identifies if any export process is in running.
        /// </summary>
        public bool IsExportProcessInRunning {
            get {
                exportProcessesLock.EnterReadLock();
                try {
                    // Counts scheduled jobs as well as running ones, so this stays true while any
                    // queued job is still waiting for a slot.
                    return exportProcesses.Any(ex => ex.ExportProcess.IsRunningOrScheduled);
                }
                finally {
                    exportProcessesLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Gets the running export processes count.
        /// </summary>
        private UInt16 RunningExportProcessesCount {
            get {
                exportProcessesLock.EnterReadLock();
                try {
                    // Only jobs whose IsRunning is true count toward the parallel limit;
                    // Convert.ToUInt16 would throw OverflowException above 65535.
                    return Convert.ToUInt16(exportProcesses.Count(ex => ex.ExportProcess.IsRunning));
                }
                finally {
                    exportProcessesLock.ExitReadLock();
                }
            }
        }

        #region IExportProcess Members

        /// <summary>
        /// Enqueue a new ExportProcess.
        /// </summary>
        /// <param name="exportProcessParameters">The export parameters.</param>
        public void EnqueueExportProcess(ExportProcessParameters exportProcessParameters) {
            // A null request is logged and rejected before any lock is taken.
            if (exportProcessParameters == null) {
                string error = Strings.ExportProcessManagerCannotEnqueueExportProcessParametersNull;
                log.Error(error);
                throw new ArgumentNullException("exportProcessParameters", error);
            }

            // The name of the export process must be a valid path name
            if (exportProcessParameters.Name.ContainsDirectoryInvalidChars()) {
                // The message lists every character from Path.GetInvalidPathChars, whatever
                // character the ContainsDirectoryInvalidChars check actually found.
                string invalidChars = string.Empty;
                foreach (char invalidPathChar in Path.GetInvalidPathChars()) {
                    invalidChars += invalidPathChar.ToString();
                }

                string error = string.Format(Strings.ExportProcessManagerCannotEnqueueExportProcessNameContainsInvalidPathChars, exportProcessParameters.Name, exportProcessParameters.ProcessId, invalidChars);
                log.Error(error);
                throw new ArgumentException(error, "exportProcessParameters.Name");
            }

            // Only one thread can hold the upgradeable lock at a time, so two enqueues cannot both
            // pass the duplicate checks and then both add; readers can still run meanwhile.
            exportProcessesLock.EnterUpgradeableReadLock();
            try {
                // Because && binds tighter than ||, a request is rejected if its ProcessId already
                // exists, whatever that job's status is. It is also rejected if another job has
                // the same name and destination folder (case-insensitive) and that job is neither
                // Aborted nor Failed. Example: a Failed job "Case1" in "D:\Exports" does not block
                // a new "case1" to "d:\exports" with a new id.
                if (exportProcesses.Any(ep => ep.ExportProcess.ProcessId == exportProcessParameters.ProcessId ||
                                              ep.ExportProcess.Name.ToLowerInvariant() == exportProcessParameters.Name.ToLowerInvariant() && ep.ExportProcess.DestinationFolder.ToLowerInvariant() == exportProcessParameters.DestinationFolder.ToLowerInvariant() && ep.ExportProcess.Status != ExportStatus.Aborted && ep.ExportProcess.Status != ExportStatus.Failed)) {
                    string error = string.Format(Strings.ExportProcessManagerCannotEnqueueExportProcessIdOrNameAndDestinationFolderAlreadyExists, exportProcessParameters.Name, exportProcessParameters.ProcessId, exportProcessParameters.DestinationFolder);
                    log.Error(error);
                    throw new InvalidOperationException(error);
                }

                // if the final output of the export process already exists then generate an error message
                if (Directory.Exists(Path.Combine(exportProcessParameters.DestinationFolder, exportProcessParameters.Name))) {
                    string error = string.Format(Strings.ExportProcessManagerCannotEnqueueExportProcessNameAlreadyExistsIntoDestinationFolder, exportProcessParameters.Name, exportProcessParameters.ProcessId, exportProcessParameters.DestinationFolder);
                    log.Error(error);
                    throw new InvalidOperationException(error);
                }

                // The job is built and initialized while still under the upgradeable lock only;
                // the write lock is held just for attaching handlers and adding, keeping readers
                // blocked as briefly as possible.
                InternalExportProcess newProcess = new InternalExportProcess(downloadParametersFactory, directoryCleanerService, cryptoService, clientSdkFactory);
                newProcess.Initialize(exportProcessParameters, ExportPlayerPath, ExportPlayerLibsPath);
                exportProcessesLock.EnterWriteLock();
                try {
                    // Handlers are attached before the job is added and started, so every status,
                    // statistics, space or message event the job raises reaches the broker.
                    AttachExportProcessEventHandlers(newProcess);
                    exportProcesses.Add(newProcess);
                }
                finally {
                    exportProcessesLock.ExitWriteLock();
                }
                // The enqueue message goes out before a start is attempted, so subscribers learn
                // of the job before any status change that starting it produces.
                broker.Broadcast(this, new ExportProcessEnqueued(newProcess.ExportProcess));

                startExportProcessLock.EnterWriteLock();
                try {
                    // When all slots are taken the job stays in the list unstarted; it can then
                    // only be started from the status-changed handler, which picks the first job
                    // whose IsScheduled is true when another job finishes.
                    if (CanStartExportProcess(newProcess)) {
                        newProcess.Start();
                    }
                }
                finally {
                    startExportProcessLock.ExitWriteLock();
                }
            }
            finally {
                exportProcessesLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Abort the specified download process.
        /// </summary>
        /// <param name="exportProcess">The export process to be aborted.</param>
        public void AbortExportProcess(ExportProcess exportProcess) {
            // Only the ProcessId of the argument is used below; the object passed in need not be
            // the instance held in the list.
            if (exportProcess == null) {
                throw new ArgumentNullException("exportProcess");
            }

            exportProcessesLock.EnterReadLock();
            try {
                // Matching is by ProcessId, so a copy of an ExportProcess with the right id works;
                // an unknown id throws ArgumentException.
                InternalExportProcess exportProcessToAbort = exportProcesses.FirstOrDefault(ep => ep.ExportProcess.ProcessId == exportProcess.ProcessId);
                if (exportProcessToAbort == null) {
                    string error = string.Format(Strings.ExportProcessManagerExportProcessNotFound, exportProcess.ProcessId);
                    throw new ArgumentException(error, "exportProcessId");
                }
                // Abort runs under the read lock; any status-changed event it raises on this
                // thread re-enters the lock, which the recursion policy allows.
                exportProcessToAbort.Abort();
            }
            finally {
                exportProcessesLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Abort all the export processes
        /// </summary>
        public void AbortAllExportProcesses() {
            // These are the finished statuses; every other job, including Scheduled and Aborting
            // ones, has Abort called on it.
            var exportStatusesUnableToAbort = new ExportStatus[] {
                                                  ExportStatus.Completed,
                                                  ExportStatus.CompletedWithWarnings,
                                                  ExportStatus.Aborted,
                                                  ExportStatus.Failed
                                              };
            exportProcessesLock.EnterReadLock();
            try {
                // Runs in list order under one read lock, so no job can be added or removed while
                // the batch of aborts is issued.
                exportProcesses.Where(ep => !exportStatusesUnableToAbort.Contains(ep.ExportProcess.Status)).ForEach(ep => ep.Abort());
            }
            finally {
                exportProcessesLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Gets the specified export process.
        /// </summary>
        /// <param name="exportProcessId">The export process id.</param>
        /// <returns>The export process.</returns>
        public ExportProcess GetExportProcess(Guid exportProcessId) {
            // Returns the live ExportProcess instance of the job, not a copy; an unknown id throws
            // ArgumentException instead of returning null.
            exportProcessesLock.EnterReadLock();
            try {
                InternalExportProcess exportProcessToGet = exportProcesses.FirstOrDefault(ep => ep.ExportProcess.ProcessId == exportProcessId);
                if (exportProcessToGet == null) {
                    string error = string.Format(Strings.ExportProcessManagerExportProcessNotFound, exportProcessId);
                    throw new ArgumentException(error, "exportProcessId");
                }
                return exportProcessToGet.ExportProcess;
            }
            finally {
                exportProcessesLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Determines whether [the specified export process destination drive] is supporting another export process.
        /// </summary>
        /// <param name="exportProcessDestinationDriveInfo">The export process destination drive info.</param>
        /// <returns>
        ///   <c>true</c> if [the specified export process destination drive info] is supporting another export process.; otherwise, <c>false</c>.
        /// </returns>
        private bool DoesExportProcessDestinationDriveSupportAnotherExportProcess(DriveInfo exportProcessDestinationDriveInfo) {
            // Read lock so the scan of destination drives sees a stable list.
            exportProcessesLock.EnterReadLock();
            try {
                // A removable drive is accepted only if no job in the list, whatever its status,
                // already targets a drive with the same Name. Fixed and network drives always
                // accept another job, and all other drive types never do. Example: one finished
                // job on removable "E:\" still blocks a second job to "E:\".
                return (exportProcessDestinationDriveInfo.DriveType == DriveType.Removable && !exportProcesses.Exists(ep => ep.ExportProcess.DestinationDriveInfo.Name == exportProcessDestinationDriveInfo.Name)) ||
                       exportProcessDestinationDriveInfo.DriveType == DriveType.Fixed ||
                       exportProcessDestinationDriveInfo.DriveType == DriveType.Network;
            }
            finally {
                exportProcessesLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Removes the export process.
        /// </summary>
        /// <param name="exportProcess">The export process to be removed.</param>
        public void RemoveExportProcess(ExportProcess exportProcess) {
            // Like Abort, removal looks the job up by ProcessId only.
            if (exportProcess == null) {
                throw new ArgumentNullException("exportProcess");
            }

            // The upgradeable lock keeps the lookup, status check and removal atomic with respect
            // to other writers, and upgrades only for the actual Remove.
            exportProcessesLock.EnterUpgradeableReadLock();
            try {
                InternalExportProcess exportProcessToRemove = exportProcesses.FirstOrDefault(ep => ep.ExportProcess.ProcessId == exportProcess.ProcessId);
                if (exportProcessToRemove == null) {
                    string error = string.Format(Strings.ExportProcessManagerExportProcessNotFound, exportProcess.ProcessId);
                    throw new ArgumentException(error, "exportProcessId");
                }
                // Scheduled or running jobs cannot be removed; the caller must abort them and wait
                // until their status leaves the active set.
                if (exportProcessToRemove.ExportProcess.IsRunningOrScheduled) {
                    throw new InvalidOperationException(string.Format(Strings.ExportProcessManagerCannotRemoveExportProcessBecauseOfTheStatus, exportProcessToRemove.ExportProcess.Name, exportProcessToRemove.ExportProcess.ProcessId, exportProcessToRemove.ExportProcess.Status));
                }

                exportProcessesLock.EnterWriteLock();
                try {
                    // The removal message is broadcast only when Remove actually took the job out
                    // of the list.
                    if (exportProcesses.Remove(exportProcessToRemove)) {
                        DetachExportProcessEventHandlers(exportProcessToRemove);
                        exportProcessToRemove.Dispose();
                        broker.Broadcast(this, new ExportProcessRemoved(exportProcessToRemove.ExportProcess));
                    }
                }
                finally {
                    exportProcessesLock.ExitWriteLock();
                }

            }
            finally {
                exportProcessesLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Removes the export processes.
        /// </summary>
        /// <param name="exportProcesses">The export processes list to be removed.</param>
        public void RemoveExportProcesses(IEnumerable<ExportProcess> exportProcesses) {
            // The parameter shadows the field here, so exportProcesses in this method is the
            // caller's sequence, while RemoveExportProcess works on the field.
            if (exportProcesses == null) {
                throw new ArgumentNullException("exportProcesses");
            }

            // Each removal is independent: a failure is recorded and the loop continues. Example:
            // removing three jobs where the second is running removes the first and third, then
            // throws one AggregateException holding that job's InvalidOperationException.
            List<Exception> exceptionCollection = new List<Exception>();
            exportProcesses.ForEach(ep => {
                                        try {
                                            RemoveExportProcess(ep);
                                        }
                                        catch (Exception ex) {
                                            exceptionCollection.Add(ex);
                                        }
                                    });

            if (exceptionCollection.Count > 0) {
                throw new AggregateException(exceptionCollection);
            }
        }

        /// <summary>
        /// Determines whether the specified export process can start (there are free slots).
        /// </summary>
        /// <param name="exportProcess">The export process.</param>
        /// <returns>
        ///   <c>true</c> if the specified export process can start; otherwise, <c>false</c>.
        /// </returns>
        private bool CanStartExportProcess(InternalExportProcess exportProcess) {
            // The read lock is re-entered from callers that already hold the list lock, which is
            // why the lock allows recursion.
            exportProcessesLock.EnterReadLock();
            try {
                // The limit is read from application settings on every call. Example: with a
                // maximum of 2 and one job running, 1 < 2 gives true; with two running, 2 < 2
                // gives false.
                return RunningExportProcessesCount < Spark.DAL.Properties.Settings.Default.ExportMaxNumberOfParallelExportProcesses;
            }
            finally {
                exportProcessesLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Finds the next export process to start.
        /// </summary>
        /// <returns>
        /// The next export process to be started or null.
        /// </returns>
        private InternalExportProcess FindNextExportProcessToStart() {
            exportProcessesLock.EnterReadLock();
            try {
                // The first scheduled job in list order wins, so waiting jobs start in the order
                // they were enqueued; the slot check gives the same answer for every candidate.
                return exportProcesses.FirstOrDefault(ep => ep.ExportProcess.IsScheduled && CanStartExportProcess(ep));
            }
            finally {
                exportProcessesLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Determines if the specified recording is exporting.
        /// </summary>
        /// <param name="recordedStreamUid">The recording id.</param>
        /// <returns>
        ///   <c>true</c> if the specified recording is export; otherwise, <c>false</c>.
        /// </returns>
        public bool IsExportingRecordedStream(Guid recordedStreamUid) {
            exportProcessesLock.EnterReadLock();
            try {
                // Each link of the chain is null-checked in turn, so a job between tasks or
                // without parameters simply does not match.
                return exportProcesses.Exists(ex =>
                                              ex.ExportProcess.IsRunning &&
                                              ex.ExportProcess.RunningExportTask != null &&
                                              ex.ExportProcess.RunningExportTask.Parameters != null &&
                                              ex.ExportProcess.RunningExportTask.Parameters.RecordedStream != null &&
                                              ex.ExportProcess.RunningExportTask.Parameters.RecordedStream.Uid == recordedStreamUid);
            }
            catch (Exception) {
                // if an exception occurs function returns that there isn't any export process running
                return false;
            }
            finally {
                // The finally block still releases the read lock when the catch returns false.
                exportProcessesLock.ExitReadLock();
            }
        }

        #endregion

        #region Export process event handlers

        /// <summary>
        /// Attaches the export process event handlers.
        /// </summary>
        /// <param name="exportProcess">The export process.</param>
        private void AttachExportProcessEventHandlers(InternalExportProcess exportProcess) {
            // Every handler forwards the event from the job to the broker; the sender is cast back
            // to InternalExportProcess to reach its ExportProcess.
            exportProcess.OnExportProcessStatusChanged += new ExportStatusChangedDelegateHandle(exportProcess_OnExportStatusChanged);
            exportProcess.OnExportProcessStatisticsUpdated += new ExportStatisticsUpdatedDelegateHandle(exportProcess_OnExportStatisticsUpdated);
            exportProcess.OnExportNotEnoughFreeSpaceAvailable += new ExportNotEnoughFreeSpaceAvailableDelegateHandler(exportProcess_OnExportNotEnoughFreeSpaceAvailable);
            exportProcess.OnExportMessageAdded += new ExportMessageDelegateHandle(exportProcess_OnExportMessageAdded);
        }

        /// <summary>
        /// Detaches the export process event handlers.
        /// </summary>
        /// <param name="exportProcess">The export process.</param>
        private void DetachExportProcessEventHandlers(InternalExportProcess exportProcess) {
            // Removing newly created delegates works because delegates with the same target and
            // method compare equal, so this undoes exactly the subscriptions made in
            // AttachExportProcessEventHandlers.
            exportProcess.OnExportProcessStatusChanged -= new ExportStatusChangedDelegateHandle(exportProcess_OnExportStatusChanged);
            exportProcess.OnExportProcessStatisticsUpdated -= new ExportStatisticsUpdatedDelegateHandle(exportProcess_OnExportStatisticsUpdated);
            exportProcess.OnExportNotEnoughFreeSpaceAvailable -= new ExportNotEnoughFreeSpaceAvailableDelegateHandler(exportProcess_OnExportNotEnoughFreeSpaceAvailable);
            exportProcess.OnExportMessageAdded -= new ExportMessageDelegateHandle(exportProcess_OnExportMessageAdded);
        }

        /// <summary>
        /// Handles the OnExportStatusChanged event of the exportProcess control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="Spark.Cameras.ExportStatusChangedEventArgs"/> instance containing the event data.</param>
        private void exportProcess_OnExportStatusChanged(object sender, ExportStatusChangedEventArgs args) {
            // Events from any sender that is not an InternalExportProcess are ignored and produce
            // no broker message.
            InternalExportProcess exportProcess = sender as InternalExportProcess;
            if (exportProcess != null) {
                exportProcessesLock.EnterReadLock();
                try {
                    // Only a status outside the active set frees a slot, such as Completed, Failed
                    // or Aborted. Example: a change from InProgress to Completed tries to start
                    // the next job, while a change to Retrying does not.
                    if (args.NewStatus != ExportStatus.Scheduled &&
                        args.NewStatus != ExportStatus.InProgress &&
                        args.NewStatus != ExportStatus.InProgressWithWarnings &&
                        args.NewStatus != ExportStatus.Aborting &&
                        args.NewStatus != ExportStatus.Retrying) {
                        startExportProcessLock.EnterWriteLock();
                        try {
                            InternalExportProcess newExportProcessToStart = FindNextExportProcessToStart();
                            if (newExportProcessToStart != null) {
                                // At most one waiting job is started per status change; each
                                // finish frees one slot and so triggers one start.
                                newExportProcessToStart.Start();
                            }
                        }
                        catch (Exception ex) {
                            // A failed start is only logged, so the status handler still reaches
                            // its finally block and broadcasts the change that triggered it.
                            log.Error(string.Format("{0}", ex.Message), ex);
                        }
                        finally {
                            startExportProcessLock.ExitWriteLock();
                        }
                    }
                }
                finally {
                    // Broadcasting in finally sends the status message even if starting the next
                    // job threw, and it happens before the read lock is released.
                    broker.Broadcast(this, new ExportProcessStatusChanged(exportProcess.ExportProcess, args.OldStatus, args.NewStatus));
                    exportProcessesLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Handles the OnExportStatisticsUpdated event of the exportProcess control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="Spark.Cameras.ExportStatisticsEventArgs"/> instance containing the event data.</param>
        private void exportProcess_OnExportStatisticsUpdated(object sender, ExportStatisticsEventArgs args) {
            InternalExportProcess exportProcess = sender as InternalExportProcess;
            if (exportProcess != null) {
                // Statistics are forwarded unchanged with the public ExportProcess, without taking
                // the list lock.
                broker.Broadcast(this, new ExportProcessStatisticsUpdated(exportProcess.ExportProcess, args.Statistics));
            }
        }

        /// <summary>
        /// Handles the OnExportNotEnoughFreeSpaceAvailable event of the exportProcess control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Spark.Cameras.Export.ExportNotEnoughFreeSpaceAvailableArgs"/> instance containing the event data.</param>
        private void exportProcess_OnExportNotEnoughFreeSpaceAvailable(object sender, ExportNotEnoughFreeSpaceAvailableArgs e) {
            InternalExportProcess exportProcess = sender as InternalExportProcess;
            if (exportProcess != null) {
                // The message carries the needed and free byte counts and the job's current
                // AbortExport choice.
                ExportProcessNotEnoughtFreeSpaceAvailable notEnoughtFreeSpaceAvailable = new ExportProcessNotEnoughtFreeSpaceAvailable(exportProcess.ExportProcess, e.ExportNeededBytes, e.ExportDestinationFolderFreeBytes, e.AbortExport);
                // Unlike the other events, this message is sent with Dispatch, and the result is
                // then read back from it.
                broker.Dispatch(this, notEnoughtFreeSpaceAvailable);

                // Copying the flag back into the event args lets a subscriber that changed
                // AbortExport on the message decide whether the job stops; this relies on the
                // subscribers having run by the time Dispatch returns.
                e.AbortExport = notEnoughtFreeSpaceAvailable.AbortExport;
            }
        }

        /// <summary>
        /// Handles the export message added event of the export process.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="ExportMessageEventArgs"/> that contains the event data.</param>
        private void exportProcess_OnExportMessageAdded(object sender, ExportMessageEventArgs args) {
            InternalExportProcess exportProcess = sender as InternalExportProcess;
            if (exportProcess != null) {
                broker.Broadcast(this, new ExportProcessMessageAdded(exportProcess.ExportProcess, args.Message));
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Implements IDisposable
        /// </summary>
        public void Dispose() {
            // Do not change this code. Put cleanup code in Dispose(bool disposing)
            Dispose(true);
            // Tells the garbage collector not to finalize this object, since its resources were
            // already released by Dispose(true).
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implements IDispose
        /// </summary>
        /// <param name="disposing">Specifies if the disposing was called by us.</param>
        protected virtual void Dispose(bool disposing) {
            // The disposed flag makes a second call do nothing, which keeps the already disposed
            // locks from being used again.
            if (!disposed) {
                if (disposing) {
                    // dispose the still running export processes
                    exportProcessesLock.EnterUpgradeableReadLock();
                    try {
                        if (exportProcesses != null) {
                            exportProcessesLock.EnterWriteLock();
                            try {
                                // Handlers are detached before each job is disposed, so events
                                // raised during or after its disposal no longer reach the manager
                                // or the broker.
                                foreach (InternalExportProcess ep in exportProcesses) {
                                    DetachExportProcessEventHandlers(ep);
                                    ep.Dispose();
                                }
                                // The list is cleared under the write lock, so a reader waiting
                                // for the lock afterwards finds no jobs.
                                exportProcesses.Clear();
                            }
                            finally {
                                exportProcessesLock.ExitWriteLock();
                            }
                        }
                    }
                    finally {
                        exportProcessesLock.ExitUpgradeableReadLock();
                    }
                }

                // Release unmanaged resources. If disposing is false,
                // only the following code is executed.

                exportProcessesLock.Dispose();
                // Both locks are disposed unconditionally, so any later call to a member that
                // takes them throws ObjectDisposedException.
                startExportProcessLock.Dispose();

                // The flag is set only at the end, after jobs and locks have been released.
                disposed = true;
            }
        }

        #endregion

    }
}
