/*
 * Tracks which camera encoders are buffering footage and which entity started each one, reports
 * whether the local buffering folder holds anything, and can empty that folder on a background
 * task. Start and end notifications update a Guid-keyed map guarded by a reader-writer lock and
 * broadcast a message on the broker. A start notification also refreshes the empty flag, which
 * broadcasts only when its value changes. Cleaning starts by a direct call or by a start request
 * on the broker, and its task unmounts the archive, deletes the folder through the directory
 * cleaner and mounts the archive again. A cancellation source shared with the abort method and
 * Dispose is checked twice, before the unmount and before the delete.
 */
using System.IO;
using System.Threading;
using Topics.Radical.ComponentModel.Messaging;
using log4net;
using Spark.DAL;
using Spark.DAL.ObjectModel;
using Spark.Interop.MediaData;
using Spark.Interop.MediaSources;
using Spark.Localization;
using Spark.UserControls.Messaging;
using Spark.DAL;
using Spark.Utils.Settings;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Spark.Directory.Cleaner.Services;
using Spark.Utils.Extensions;
using Topics.Radical.Validation;

namespace Spark.UserControls.Services
{
    /// <summary>
    /// Service used for monitoring the buffering status.
    /// </summary>
    public class BufferingMonitor : IBufferingMonitor
    {
        #region Members

        /// <summary>
        /// Logger named after the declaring class.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The broker carries the start requests and every notification this service sends, the
        /// cleaner performs the deletion, and the configuration supplies the path and the
        /// free-space setting.
        /// </summary>
        private readonly IMessageBroker broker;
        private readonly IDirectoryCleanerService directoryCleanerService;
        private readonly IAppConfiguration appConfiguration;

        /// <summary>
        /// Both are created anew by each cleaning run and stay null until the first one, which is
        /// why Dispose checks them for null.
        /// </summary>
        private Task bufferingCacheCleanTask;
        private CancellationTokenSource bufferingCacheCleanCancellationSource;
        private readonly object bufferingCacheCleanSync = new object();

        /// <summary>
        /// One path serves as the folder tested for emptiness, the archive location that is
        /// unmounted and the folder that is deleted.
        /// </summary>
        private readonly string bufferingPath;
        private readonly DirectoryInfo bufferingPathInfo;
        /// <summary>
        /// Remount parameters are built once here, with Filename set to the same buffering path.
        /// </summary>
        private readonly SparkArchiveFormatParameters bufferingFormatParameters;
        /// <summary>
        /// Key is the encoder id and value is the entity that started buffering it, so each encoder
        /// has at most one owning entity at a time.
        /// </summary>
        private readonly IDictionary<Guid, Object> bufferingCameraEncoders;
        /// <summary>
        /// Guards only the encoder map; the cleaning fields and flags are not covered by it.
        /// </summary>
        private readonly ReaderWriterLockSlim bufferingCameraEncodersLock;

        /// <summary>
        /// Holds the last value broadcast, not the live folder state, which the public getter reads
        /// from disk.
        /// </summary>
        private bool isBufferingCacheEmpty;

        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first.
        /// </summary>
        private bool disposed;
        #endregion


        /// <summary>
        /// Constructor
        /// </summary>
        public BufferingMonitor(IMessageBroker broker, IDirectoryCleanerService directoryCleanerService, IAppConfiguration appConfiguration)
        {
            this.broker = broker;
            this.directoryCleanerService = directoryCleanerService;
            this.appConfiguration = appConfiguration;

            bufferingCacheCleanTask = null;
            bufferingCacheCleanCancellationSource = null;

            // The path is read once, so later configuration changes do not reach this instance.
            bufferingPath = this.appConfiguration.BufferingDownloadPath;
            bufferingPathInfo = new DirectoryInfo(bufferingPath);

            bufferingFormatParameters = new SparkArchiveFormatParameters
            {
                Filename = this.appConfiguration.BufferingDownloadPath,
                MinFreeBytesToLeaveOnDisk = appConfiguration.BufferingMinFreeBytesToLeaveOnDisk,
                PreallocateSpace = Spark.DAL.Properties.Settings.Default.BufferingSparkArchivePreallocateSpace
            };

            bufferingCameraEncoders = new Dictionary<Guid, Object>();
            bufferingCameraEncodersLock = new ReaderWriterLockSlim();

            // Assigned to the field directly rather than through the property, so construction
            // broadcasts no status change.
            isBufferingCacheEmpty = InternalIsBufferingCacheEmpty();

            IsCleaningBufferingCache = false;

            disposed = false;

            // Lets other components ask for a cleaning run through the broker instead of calling
            // this service.
            broker.Subscribe<BufferingCacheCleanStartRequest>(this, (s, m) =>
            {
                try
                {
                    StartCleaningBufferingCache();
                }
                catch (Exception ex)
                {
                    // Both guard exceptions from StartCleaningBufferingCache land here, for a run
                    // already active or an empty cache, and the requester still gets an outcome:
                    // Ended with not-aborted and error set.
                    log.Error(String.Format("Error while starting buffering cache clening operation. Details: {0}", ex.Message), ex);
                    broker.Broadcast(this, new BufferingCacheCleanEnded(false, true));
                }
            });
        }

        /// <summary>
        /// Set true on the caller's thread by StartCleaningBufferingCache and set false by the
        /// worker task on each exit path of its body.
        /// </summary>
        public Boolean IsCleaningBufferingCache { get; protected set; }

        /// <summary>
        /// Gets a <c>Boolean</c> flag which indicates if the buffering cache is empty or not.
        /// </summary>
        public Boolean IsBufferingCacheEmpty
        {
            // Reads the folder on every call rather than returning the cached field, so callers
            // see current disk state even between broadcasts.
            get { return InternalIsBufferingCacheEmpty(); }
            protected set
            {
                // Broadcasts only on a real change: with the cached value false, setting true
                // sends StatusChanged(true), and setting true again sends nothing.
                if (isBufferingCacheEmpty != value)
                {
                    isBufferingCacheEmpty = value;
                    broker.Broadcast(this, new BufferingCacheStatusChanged(isBufferingCacheEmpty));
                }
            }
        }

        /// <summary>
        /// Notify the buffering monitor which camera encoder started the buffering process.
        /// <note type="note">
        /// Is't responsibility of the camera encoders to notify the other parties about their status.
        /// </note>
        /// </summary>
        /// <param name="cameraEncoderId">unique identifier of the camera encoder which started the buffering process.</param>
        /// <param name="bufferingEntity">the entity which started the buffering process.</param>
        public void NotifyBufferingForCameraEncoderStarted(Guid cameraEncoderId, Object bufferingEntity)
        {
            // Rejecting null here means the map never stores a null owner, which the query methods
            // rely on when comparing entities.
            Ensure.That(bufferingEntity).IsNotNull();

            // Upgradeable mode lets plain readers keep going while guaranteeing no other thread
            // can add the same id between the check and the add, since only one thread may hold
            // this mode at a time.
            bufferingCameraEncodersLock.EnterUpgradeableReadLock();
            try
            {
                // A second start for an encoder already present is silently ignored, even from a
                // different entity: if e1 started encoder A, a start for A by e2 changes nothing
                // and broadcasts nothing.
                if (!bufferingCameraEncoders.ContainsKey(cameraEncoderId))
                {
                    // Upgrading to write mode is needed only when an entry will actually be added.
                    bufferingCameraEncodersLock.EnterWriteLock();
                    try
                    {
                        bufferingCameraEncoders.Add(cameraEncoderId, bufferingEntity);

                        broker.Broadcast(this, new BufferingForCameraEncoderStarted(cameraEncoderId, bufferingEntity));

                        // Recomputed after each new encoder so that subscribers hear about a
                        // change in folder content; the setter stays silent if the value matches
                        // the last one reported.
                        IsBufferingCacheEmpty = InternalIsBufferingCacheEmpty();
                    }
                    finally
                    {
                        bufferingCameraEncodersLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                bufferingCameraEncodersLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Notify the buffering monitor which camera encoder started the buffering process.
        /// <note type="note">
        /// Is't responsibility of the camera encoders to notify the other parties about their status.
        /// </note>
        /// </summary>
        /// <param name="mediaSourceEncoder">the instance of <see cref="MediaSourceEncoder"/> associated with the camera encoder which started the buffering process.</param>
        /// <param name="bufferingEntity">the entity which started the buffering process.</param>
        public void NotifyBufferingForCameraEncoderStarted(MediaSourceEncoder mediaSourceEncoder, Object bufferingEntity)
        {
            Ensure.That(mediaSourceEncoder).IsNotNull();
            Ensure.That(bufferingEntity).IsNotNull();

            // Null-checks both arguments, then delegates using the encoder's Uid as the key.
            NotifyBufferingForCameraEncoderStarted(mediaSourceEncoder.Uid, bufferingEntity);
        }

        /// <summary>
        /// Notify the buffering monitor which camera encoder ended the buffering process.
        /// <note type="note">
        /// Is't responsibility of the camera encoders to notify the other parties about their status.
        /// </note>
        /// </summary>
        /// <param name="cameraEncoderId">unique identifier of the camera encoder which ended the buffering process.</param>
        /// <param name="bufferingEntity">the entity which started the buffering process.</param>
        public void NotifyBufferingForCameraEncoderEnded(Guid cameraEncoderId, Object bufferingEntity)
        {
            // Only the owner may end buffering: the stored entity must be the same reference
            // passed here.
            Ensure.That(bufferingEntity).IsNotNull();

            bufferingCameraEncodersLock.EnterUpgradeableReadLock();
            try
            {
                // An encoder that is not buffering is ignored, with no broadcast and no exception.
                if (bufferingCameraEncoders.ContainsKey(cameraEncoderId))
                {
                    bufferingCameraEncodersLock.EnterWriteLock();
                    try
                    {
                        // Both sides are typed Object, so this is reference equality: if e1
                        // started encoder A, ending A with e2 throws ArgumentException and the
                        // entry for e1 remains.
                        if (bufferingCameraEncoders[cameraEncoderId] == bufferingEntity)
                        {
                            bufferingCameraEncoders.Remove(cameraEncoderId);

                            // Unlike the start path, the empty flag is not refreshed here.
                            broker.Broadcast(this, new BufferingForCameraEncoderEnded(cameraEncoderId, bufferingEntity));

                        }
                        else
                            throw new ArgumentException(String.Format("Specified buffering entity {0} is not the one which started the buffering process. The entity which started the buffering process is {1}.", bufferingEntity, bufferingCameraEncoders[cameraEncoderId]));
                    }
                    finally
                    {
                        bufferingCameraEncodersLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                bufferingCameraEncodersLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Notify the buffering monitor which camera encoder ended the buffering process.
        /// <note type="note">
        /// Is't responsibility of the camera encoders to notify the other parties about their status.
        /// </note>
        /// </summary>
        /// <param name="mediaSourceEncoder">the instance of <see cref="MediaSourceEncoder"/> associated with the camera encoder which ended the buffering process.</param>
        /// <param name="bufferingEntity">the entity which started the buffering process.</param>
        public void NotifyBufferingForCameraEncoderEnded(MediaSourceEncoder mediaSourceEncoder, Object bufferingEntity)
        {
            Ensure.That(mediaSourceEncoder).IsNotNull();
            Ensure.That(bufferingEntity).IsNotNull();

            // Null-checks both arguments, then delegates using the encoder's Uid.
            NotifyBufferingForCameraEncoderEnded(mediaSourceEncoder.Uid, bufferingEntity);
        }

        /// <summary>
        /// Checks if a buffering process is currently running for the specified camera encoder.
        /// </summary>
        /// <param name="cameraEncoderId">unique identifier of the camera encoder which is wanted to be verified.</param>
        /// <returns><c>true</c> if a buffering process is currently runnign for the specified camera encoder, or <c>false</c> if no buffering process is runnign for the specified camera encoder.</returns>
        public Boolean IsBufferingRunningForCameraEncoder(Guid cameraEncoderId)
        {
            // A plain read lock suffices because the map is only queried, and many queries may run
            // together.
            bufferingCameraEncodersLock.EnterReadLock();
            try
            {
                return bufferingCameraEncoders.ContainsKey(cameraEncoderId);
            }
            finally
            {
                bufferingCameraEncodersLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Checks if a buffering process is currently running for the specified camera encoder.
        /// </summary>
        /// <param name="mediaSourceEncoder">the <see cref="MediaSourceEncoder"/> which contains the unique identifier of the camera encoder which is wanted to be verified.</param>
        /// <returns><c>true</c> if a buffering process is currently runnign for the specified camera encoder, or <c>false</c> if no buffering process is runnign for the specified camera encoder.</returns>
        public Boolean IsBufferingRunningForCameraEncoder(MediaSourceEncoder mediaSourceEncoder)
        {
            // Null-checks the encoder, then delegates on its Uid.
            Ensure.That(mediaSourceEncoder).IsNotNull();

            return IsBufferingRunningForCameraEncoder(mediaSourceEncoder.Uid);
        }

        /// <summary>
        /// Checks if a buffering process is currently running for the specified camera encoder.
        /// </summary>
        /// <param name="cameraEncoderId">unique identifier of the camera encoder which is wanted to be verified.</param>
        /// <param name="bufferingEntity">the entity which is wanted to be verified if it started the buffering process.</param>
        /// <returns><c>true</c> if a buffering process is currently runnign for the specified camera encoder and it was initiated by the specified entity.</returns>
        public Boolean IsBufferingRunningForCameraEncoderOnThisEntity(Guid cameraEncoderId, Object bufferingEntity)
        {
            bufferingCameraEncodersLock.EnterReadLock();
            try
            {
                if (bufferingCameraEncoders.ContainsKey(cameraEncoderId))
                {
                    // Reference equality on Object; an encoder that is not buffering yields false.
                    return bufferingCameraEncoders[cameraEncoderId] == bufferingEntity;
                }
                return false;
            }
            finally
            {
                bufferingCameraEncodersLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Checks if a buffering process is currently running for the specified camera encoder.
        /// </summary>
        /// <param name="mediaSourceEncoder">the <see cref="MediaSourceEncoder"/> which contains the unique identifier of the camera encoder which is wanted to be verified.</param>
        /// <param name="bufferingEntity">the entity which is wanted to be verified if it started the buffering process.</param>
        /// <returns><c>true</c> if a buffering process is currently runnign for the specified camera encoder and it was initiated by the specified entity.</returns>
        public Boolean IsBufferingRunningForCameraEncoderOnThisEntity(MediaSourceEncoder mediaSourceEncoder, Object bufferingEntity)
        {
            // The entity is not null-checked here; since stored owners are never null, passing
            // null returns false for a buffering encoder.
            Ensure.That(mediaSourceEncoder).IsNotNull();

            return IsBufferingRunningForCameraEncoderOnThisEntity(mediaSourceEncoder.Uid, bufferingEntity);
        }

        /// <summary>
        /// Checks if a buffering process is currently running for the specified camera encoder.
        /// </summary>
        /// <param name="cameraEncoderId">unique identifier of the camera encoder which is wanted to be verified.</param>
        /// <param name="bufferingEntity">the buffering entity which is wanted to be verified if it didn't started the buffering process.</param>
        /// <returns><c>true</c> if a buffering process is currently runnign for the specified camera encoder and it was initiated by another entity.</returns>
        public Boolean IsBufferingRunningForCameraEncoderOnAnotherEntity(Guid cameraEncoderId, Object bufferingEntity)
        {
            bufferingCameraEncodersLock.EnterReadLock();
            try
            {
                if (bufferingCameraEncoders.ContainsKey(cameraEncoderId))
                {
                    // True only when some other entity owns the encoder; for an idle encoder both
                    // this and the OnThisEntity check return false.
                    return bufferingCameraEncoders[cameraEncoderId] != bufferingEntity;
                }
                return false;
            }
            finally
            {
                bufferingCameraEncodersLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Checks if a buffering process is currently running for the specified camera encoder.
        /// </summary>
        /// <param name="mediaSourceEncoder">the <see cref="MediaSourceEncoder"/> which contains the unique identifier of the camera encoder which is wanted to be verified.</param>
        /// <param name="bufferingEntity">the entity which is wanted to be verified if it didn't started the buffering process.</param>
        /// <returns><c>true</c> if a buffering process is currently runnign for the specified camera encoder and it was initiated by another entity.</returns>
        public Boolean IsBufferingRunningForCameraEncoderOnAnotherEntity(MediaSourceEncoder mediaSourceEncoder, Object bufferingEntity)
        {
            // Passing a null entity returns true whenever the encoder is buffering, since no
            // stored owner is null.
            Ensure.That(mediaSourceEncoder).IsNotNull();

            return IsBufferingRunningForCameraEncoderOnAnotherEntity(mediaSourceEncoder.Uid, bufferingEntity);
        }

        /// <summary>
        /// Start the process of cleaning the buffering cache.
        /// </summary>
        /// <exception cref="InvalidOperationException">if a cache cleaning operation is already started.</exception>
        public void StartCleaningBufferingCache()
        {
            // Both guards throw before any state changes, so a rejected call leaves the flag and
            // the cancellation fields untouched.
            lock (bufferingCacheCleanSync)
            {
                if (IsCleaningBufferingCache)
                    throw new InvalidOperationException("Cannot start cleaning the buffering cache because another clean operation is already running.");

                if (InternalIsBufferingCacheEmpty())
                    throw new InvalidOperationException("Cannot start cleaning the buffering cache because the cache is empty.");

                // Set before the task is created so that a later start call on any thread sees a run
                // in progress.
                IsCleaningBufferingCache = true;
            }

            // A fresh source per run; abort and Dispose cancel through this field, so it must be
            // assigned before the task starts.
            bufferingCacheCleanCancellationSource = new CancellationTokenSource();
            var cancellationToken = bufferingCacheCleanCancellationSource.Token;

            bufferingCacheCleanTask = Task.Factory.StartNew(() =>
            {
                var error = false;
                // The start announcement is sent from the worker thread before any disk work
                // begins.
                broker.Dispatch(this, new BufferingCacheCleanStarted());

                // First checkpoint: nothing has been touched yet, so the run only reports aborted
                // with no error.
                if (cancellationToken.IsCancellationRequested)
                {
                    log.WarnFormat("Buffering cache cleaning operation was aborted.");

                    IsCleaningBufferingCache = false;
                    IsBufferingCacheEmpty = InternalIsBufferingCacheEmpty();

                    broker.Broadcast(this, new BufferingCacheCleanEnded(true, error));
                    return;
                }

                try
                {
                    // Unmounted before the folder is deleted, and only when it is currently
                    // mounted, so an archive that is not mounted is not treated as an error.
                    if (SparkArchiveMediaSourcePipelineNet.IsArchiveMounted(bufferingPath))
                    {
                        log.InfoFormat("Unmounting buffering archive from '{0}'.", bufferingPath);
                        SparkArchiveMediaSourcePipelineNet.UnmountArchive(bufferingPath);
                        log.InfoFormat("Buffering Archive successfully unmounted from '{0}'.", bufferingPath);
                    }

                }
                catch (Exception ex)
                {
                    // A failed unmount stops the run without deleting or remounting, and it
                    // reports not-aborted with the error flag set.
                    error = true;
                    log.Error(String.Format("Error while unmounting buffering archive. Details: {0}", ex.Message), ex);
                    IsCleaningBufferingCache = false;
                    IsBufferingCacheEmpty = InternalIsBufferingCacheEmpty();

                    broker.Broadcast(this, new BufferingCacheCleanEnded(false, error));

                    return;
                }

                // Check if operation was cancelled after we have unmounted the buffering archive (but before we mount it back)

                if (cancellationToken.IsCancellationRequested)
                {
                    // Second checkpoint: the archive is now unmounted, so this path must mount it
                    // again before reporting; a mount failure only sets the error flag.
                    log.WarnFormat("Buffering cache cleaning operation was aborted.");

                    // Mount the buffering archive back
                    try
                    {
                        log.InfoFormat("Mounting Buffering Archive in '{0}'.", bufferingFormatParameters.Filename);
                        SparkArchiveMediaSourcePipelineNet.MountArchive(bufferingFormatParameters);
                        log.InfoFormat("Buffering Archive successfully mounted in '{0}'.", bufferingFormatParameters.Filename);
                    }
                    catch (Exception ex)
                    {
                        log.Error(String.Format("Error while mounting buffering archive in '{0}'. Details: {1}", bufferingPath, ex.Message), ex);
                        error = true;
                    }

                    // The cleaning flag is cleared before the refresh and the Ended broadcast, as
                    // on every other exit.
                    IsCleaningBufferingCache = false;
                    IsBufferingCacheEmpty = InternalIsBufferingCacheEmpty();

                    broker.Broadcast(this, new BufferingCacheCleanEnded(true, error));

                    return;
                }

                // Delete buffering archive
                try
                {
                    // A missing folder skips the deletion without error, and the remount below
                    // still runs.
                    if (System.IO.Directory.Exists(bufferingPath))
                    {
                        log.InfoFormat(Strings.DirectoryCleanerStarting, "Buffering Archive");
                        // Wait blocks the worker until the cleaner finishes, so the remount never
                        // overlaps the deletion.
                        var op = directoryCleanerService.DeleteDirectory(bufferingPath, true);
                        op.Wait();

                        // A status other than Completed is only logged; it does not set the error
                        // flag.
                        if (op.Status == CleanOperationStatus.Completed)
                            log.InfoFormat(Strings.DirectoryCleanerStarted, "Buffering Archive");
                        else
                            log.ErrorFormat(Strings.DirectoryCleanerStartError, "Buffering Archive");
                    }
                }
                catch (Exception ex)
                {
                    // Deletion failures set the error flag but fall through to the remount so that
                    // the archive is mounted again.
                    error = true;
                    log.Error(string.Format(Strings.DirectoryCleanerStartError, "Buffering Archive"), ex);
                }


                // Mount buffering archive back
                try
                {
                    // Runs whether deletion succeeded, failed or was skipped; there is no
                    // cancellation check between the delete and this step, so a late abort still
                    // lets both complete.
                    log.InfoFormat("Mounting Buffering Archive in '{0}'.", bufferingFormatParameters.Filename);
                    SparkArchiveMediaSourcePipelineNet.MountArchive(bufferingFormatParameters);
                    log.InfoFormat("Buffering Archive successfully mounted in '{0}'.", bufferingFormatParameters.Filename);
                }
                catch (Exception ex)
                {
                    error = true;
                    log.Error(string.Format("Error while mounting buffering archive in '{0}'. Details: {1}", bufferingPath, ex.Message), ex);
                }

                // Clearing the flag before the broadcast means a subscriber that reacts to Ended
                // can start a new run at once.
                IsCleaningBufferingCache = false;
                IsBufferingCacheEmpty = InternalIsBufferingCacheEmpty();

                // The aborted flag reflects any cancel request up to now: an abort arriving during
                // op.Wait gives Ended(true, false) even though the folder was deleted and the
                // archive remounted.
                broker.Broadcast(this, new BufferingCacheCleanEnded(cancellationToken.IsCancellationRequested, error));
            }, CancellationToken.None);

        }

        /// <summary>
        /// Aborts the ongoing buffering cahe cleaning operation.
        /// </summary>
        /// <exception cref="InvalidOperationException">if no buffering cache cleaning operation is running.</exception>
        public void AbortCleaningBufferingCache()
        {
            // When the flag is true the cancellation source is already set, because
            // StartCleaningBufferingCache assigns it right after setting the flag.
            if (!IsCleaningBufferingCache)
                throw new InvalidOperationException("Cannot abort the buffering cache cleaning operation because no operation was started.");

            // Rejects a second abort once cancellation has been requested for the current run.
            if (!bufferingCacheCleanCancellationSource.Token.CanBeCanceled || bufferingCacheCleanCancellationSource.Token.IsCancellationRequested)
                throw new InvalidOperationException("Cannot abort the buffering cache cleaning operation because the operation is currently aborting.");

            log.InfoFormat("Aborting buffering cache clean operation...");

            // Only requests cancellation; the worker acts on it at its next checkpoint, before the
            // unmount or before the delete.
            bufferingCacheCleanCancellationSource.Cancel();
        }

        /// <summary>
        /// Determines whether the buffering cache is empty.
        /// </summary>
        private Boolean InternalIsBufferingCacheEmpty()
        {
            try
            {
                // A missing folder, or any exception while checking it, counts as empty, so
                // cleaning refuses to start and the status reports empty.
                bufferingPathInfo.Refresh();
                if (bufferingPathInfo.Exists)
                    return bufferingPathInfo.IsEmpty();
            }
            catch (Exception) { }
            return true;
        }


        #region Dispose

        /// <inheritdoc/>
        public void Dispose()
        {
            // Finalization is suppressed because Dispose has already done the cleanup.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged - and optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    broker.Unsubscribe(this);

                    // A running job is cancelled and awaited so that it does not keep working
                    // after the service is disposed.
                    if (IsCleaningBufferingCache)
                    {
                        try
                        {
                            bufferingCacheCleanCancellationSource.Cancel();
                            // Exceptions from the wait, including the AggregateException of a
                            // cancelled task, are swallowed so that disposal always continues.
                            bufferingCacheCleanTask.Wait();
                        }
                        catch (Exception) { }
                    }

                    // Disposes the task and the source from the most recent run, if there was one.
                    if (bufferingCacheCleanTask != null) bufferingCacheCleanTask.Dispose();
                    if (bufferingCacheCleanCancellationSource != null) bufferingCacheCleanCancellationSource.Dispose();
                }
                // Set whether or not disposing is true, so a later call does nothing.
                disposed = true;
            }
        }

        #endregion
    }
}
