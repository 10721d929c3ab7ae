/*
 * Holds the shared state and notifications for upgrading one camera's firmware, and leaves Start
 * to subclasses, which run the work on processTask. A subclass drives the lifecycle by calling
 * SetProcessStarted, then UpdateProgress while Running, then one of SetProcessCompleted,
 * SetProcessFailed, SetProcessCancelled or SetProcessTimedOut. Each of these writes Status under
 * statusLock and raises StatusChanged plus the matching event after the lock is released.
 * ExecuteSdkOperation wraps SDK calls and turns their exceptions into SetProcessFailed. Cancel
 * only trips the shared token and sets Cancelling, WaitForCancel also blocks on processTask, and
 * Dispose cancels, waits, then releases the locks, token and task.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Spark.Sdk;
using Spark.Sdk.Cameras;
using Spark.Sdk.Cameras.Sys.Maintenance;
using Spark.Sdk.Cameras.Sys.Network;

namespace Spark.Cameras.Services.FirmwareUpgrade
{
    /// <summary>
    /// Proceeds the upgrade firmware of a single camera device.
    /// </summary>
    public abstract class AbstractFirmwareUpgradeProcess : IFirmwareUpgradeProcess
    {
        #region Fields

        /// <summary>
        /// Logger instance for logging entries with log4net.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(AbstractFirmwareUpgradeProcess));

        /// <summary>
        /// The minimum monitor interval.
        /// </summary>
        protected static readonly TimeSpan MIN_MONITOR_INTERVAL = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// The maximum monitor interval.
        /// </summary>
        protected static readonly TimeSpan MAX_MONITOR_INTERVAL = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The default monitor interval.
        /// </summary>
        protected static readonly TimeSpan DEFAULT_MONITOR_INTERVAL = TimeSpan.FromSeconds(2);

        /// <summary>
        /// The minimum monitor timeout.
        /// </summary>
        protected static readonly TimeSpan MIN_MONITOR_TIMEOUT = TimeSpan.FromMinutes(1);

        /// <summary>
        /// The maximum monitor timeout.
        /// </summary>
        protected static readonly TimeSpan MAX_MONITOR_TIMEOUT = TimeSpan.FromMinutes(60);

        /// <summary>
        /// The default monitor timeout.
        /// </summary>
        protected static readonly TimeSpan DEFAULT_MONITOR_TIMEOUT = TimeSpan.FromMinutes(10);

        /// <summary>
        /// The SDK object which provides firmware upgrade operations.
        /// </summary>
        protected IAtomicSdk sdk;

        /// <summary>
        /// The status.
        /// </summary>
        protected FirmwareUpgradeStatus status;

        /// <summary>
        /// The progress.
        /// </summary>
        protected FirmwareUpgradeProgress progress;

        /// <summary>
        /// Object used for synchronization of change accesses to the <see cref="status"/> property.
        /// </summary>
        protected ReaderWriterLockSlim statusLock;

        /// <summary>
        /// Object used for synchronization of change accesses to the <see cref="progress"/> property.
        /// </summary>
        protected ReaderWriterLockSlim progressLock;

        /// <summary>
        /// The object in charge of issuing a cancellation request for the long-running process.
        /// </summary>
        protected CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// The object in charge of executing the process in a separated thread done by the TPL.
        /// </summary>
        protected Task processTask;

        /// <summary>
        /// The old firmware information to be disclosed in the <value>FirmwareUpgradeProcessStopped</value> event.
        /// </summary>
        protected FirmwareInfo oldFirmwareInfo;

        /// <summary>
        /// The new firmware information to be disclosed in the <see cref="FirmwareUpgradeProcessStoppedEventHandler"/> event.
        /// </summary>
        protected FirmwareInfo newFirmwareInfo;

        /// <summary>
        /// The old network parameters information to be disclosed in the <see cref="FirmwareUpgradeProcessStoppedEventHandler"/> event.
        /// </summary>
        protected Network oldNetworkParameters;

        /// <summary>
        /// The new network parameters information to be disclosed in the <see cref="FirmwareUpgradeProcessStoppedEventHandler"/> event.
        /// </summary>
        protected Network newNetworkParameters;

        /// <summary>
        /// The monitor interval.
        /// </summary>
        private TimeSpan monitorInterval;

        /// <summary>
        /// The monitor timeout.
        /// </summary>
        private TimeSpan monitorTimeout;

        /// <summary>
        /// The disposed flag.
        /// </summary>
        private bool disposed;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractFirmwareUpgradeProcess"/> class.
        /// </summary>
        /// <param name="deviceMacAddress">The physical MAC address of the network card of the device to be upgraded.</param>
        /// <param name="sdk"> (See <see cref="sdk"/>.)</param>
        protected AbstractFirmwareUpgradeProcess(PhysicalAddress deviceMacAddress, IAtomicSdk sdk)
        {
            // Arguments are checked before any state is created, so a rejected call leaves no
            // locks or token source behind.
            if (deviceMacAddress == null)
            {
                throw new ArgumentNullException("deviceMacAddress");
            }
            if (sdk == null)
            {
                throw new ArgumentNullException("sdk");
            }
            // A non-null address equal to PhysicalAddress.None is also rejected, with
            // ArgumentException instead of ArgumentNullException.
            if (PhysicalAddress.None.Equals(deviceMacAddress))
            {
                throw new ArgumentException("deviceMacAddress");
            }

            this.sdk = sdk;

            DeviceMacAddress = deviceMacAddress;

            // Every process starts as Scheduled, and IsScheduled stays true until a subclass calls
            // SetProcessStarted.
            status = FirmwareUpgradeStatus.Scheduled;

            progress = new FirmwareUpgradeProgress();

            // SupportsRecursion lets a thread that already holds one of these locks enter it again
            // instead of getting LockRecursionException.
            statusLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            progressLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            // One token source serves the whole life of the object, and once Cancel trips it, it
            // cannot be reset.
            cancellationTokenSource = new CancellationTokenSource();
            // Start implementations set processTask; until then Cancel throws and Dispose has no
            // task to wait for.
            processTask = null;

            // These start as empty objects, so the Stopped events raised by the SetProcess methods
            // never carry null, even when a process ends before a subclass fills them in.
            oldFirmwareInfo = new FirmwareInfo();
            newFirmwareInfo = new FirmwareInfo();
            oldNetworkParameters = new Network();
            newNetworkParameters = new Network();

            // Both defaults lie inside the clamping ranges: 2 s is within 0.5 to 30 s, and 10 min
            // is within 1 to 60 min.
            monitorInterval = DEFAULT_MONITOR_INTERVAL;
            monitorTimeout = DEFAULT_MONITOR_TIMEOUT;
        }

        #endregion

        #region Event(s) and event firing method(s)

        /// <summary>
        /// Occurs when the process has successfully started.
        /// </summary>
        public event EventHandler OnFirmwareUpgradeProcessStarted;

        /// <summary>
        /// Occurs when the process stopped. It may have succeeded, or even have failed, or, possibly, a user may have cancelled it. (See <see cref="FirmwareUpgradeStatus"/>).
        /// </summary>
        public event FirmwareUpgradeProcessStoppedEventHandler OnFirmwareUpgradeProcessStopped;

        /// <summary>
        /// Occurs when the status of the progress has changed.
        /// </summary>
        public event FirmwareUpgradeProcessStatusChangedEventHandler OnFirmwareUpgradeProcessStatusChanged;

        /// <summary>
        /// Occurs when an upgrade progress has been detected.
        /// </summary>
        public event FirmwareUpgradeProcessProgressEventHandler OnFirmwareUpgradeProcessProgress;

        /// <summary>
        /// Occurs when an error occurs during the process.
        /// </summary>
        public event FirmwareUpgradeProcessErrorEventHandler OnFirmwareUpgradeProcessError;

        /// <summary>
        /// Fires the <see cref="OnFirmwareUpgradeProcessStarted"/> event.
        /// </summary>
        protected void FireOnFirmwareUpgradeProcessStarted()
        {
            // Handlers run synchronously on whichever thread calls the SetProcess or
            // UpdateProgress method that raises the event.
            if (OnFirmwareUpgradeProcessStarted != null)
            {
                OnFirmwareUpgradeProcessStarted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fires the <see cref="OnFirmwareUpgradeProcessStopped"/> event.
        /// </summary>
        /// <param name="e">A <see cref="FirmwareUpgradeProcessStoppedEventArgs"/> object that contains the event data.</param>
        protected void FireOnFirmwareUpgradeProcessStopped(FirmwareUpgradeProcessStoppedEventArgs e)
        {
            if (OnFirmwareUpgradeProcessStopped != null)
            {
                OnFirmwareUpgradeProcessStopped(this, e);
            }
        }

        /// <summary>
        /// Fires the <see cref="OnFirmwareUpgradeProcessStatusChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="FirmwareUpgradeProcessStatusChangedEventArgs"/> object that contains the event data.</param>
        protected void FireOnFirmwareUpgradeProcessStatusChanged(FirmwareUpgradeProcessStatusChangedEventArgs e)
        {
            if (OnFirmwareUpgradeProcessStatusChanged != null)
            {
                OnFirmwareUpgradeProcessStatusChanged(this, e);
            }
        }

        /// <summary>
        /// Fires the <see cref="OnFirmwareUpgradeProcessProgress"/> event.
        /// </summary>
        /// <param name="e">A <see cref="FirmwareUpgradeProcessProgressEventArgs"/> object that contains the event data.</param>
        protected void FireOnFirmwareUpgradeProcessProgress(FirmwareUpgradeProcessProgressEventArgs e)
        {
            if (OnFirmwareUpgradeProcessProgress != null)
            {
                OnFirmwareUpgradeProcessProgress(this, e);
            }
        }

        /// <summary>
        /// Fires the <see cref="OnFirmwareUpgradeProcessError"/> event.
        /// </summary>
        /// <param name="e">A <see cref="FirmwareUpgradeProcessErrorEventArgs"/> object that contains the event data.</param>
        protected void FireOnFirmwareUpgradeError(FirmwareUpgradeProcessErrorEventArgs e)
        {
            if (OnFirmwareUpgradeProcessError != null)
            {
                OnFirmwareUpgradeProcessError(this, e);
            }
        }

        #endregion

        #region Property(ies)

        /// <summary>
        /// Gets or sets the status of the firmware upgrade process.
        /// </summary>
        public FirmwareUpgradeStatus Status
        {
            get
            {
                // Each state accessor begins with the disposal check, so reading Status after
                // Dispose throws ObjectDisposedException.
                EnsureNotDisposed();

                FirmwareUpgradeStatus result;

                // The read lock lets many threads read at once while keeping out the write in the
                // setter.
                statusLock.EnterReadLock();
                try
                {
                    result = status;
                }
                finally
                {
                    statusLock.ExitReadLock();
                }

                return result;
            }
            set
            {
                EnsureNotDisposed();

                var hasChanged = false;
                // oldStatus is only used when hasChanged is true, so this starting value is never
                // reported.
                FirmwareUpgradeStatus oldStatus = FirmwareUpgradeStatus.Scheduled;     // Initialized to avoid warnings

                // The upgradeable lock lets only one thread at a time into the compare-and-swap
                // while plain readers carry on. It is upgraded to a write lock only for the
                // assignment itself.
                statusLock.EnterUpgradeableReadLock();
                try
                {
                    // Double-check locking
                    if (status != value)
                    {
                        // Capturing oldStatus under the lock makes the event report the exact
                        // transition. For example, Cancel on a Running process gives (Running,
                        // Cancelling), and setting Cancelling again changes nothing and raises no
                        // event.
                        hasChanged = true;
                        oldStatus = status;

                        statusLock.EnterWriteLock();
                        try
                        {
                            status = value;
                        }
                        finally
                        {
                            statusLock.ExitWriteLock();
                        }
                    }
                }
                finally
                {
                    statusLock.ExitUpgradeableReadLock();
                }

                // Not inside the lock section for dead lock prevention.
                if (hasChanged)
                {
                    FireOnFirmwareUpgradeProcessStatusChanged(new FirmwareUpgradeProcessStatusChangedEventArgs(oldStatus, value));
                }
            }
        }

        /// <summary>
        /// Gets the progress of the firmware upgrade process.
        /// </summary>
        public FirmwareUpgradeProgress Progress
        {
            get
            {
                EnsureNotDisposed();

                FirmwareUpgradeProgress result = null;

                progressLock.EnterReadLock();
                try
                {
                    // Returns the stored instance itself, not a copy, because UpdateProgress
                    // replaces the reference rather than changing the object in place.
                    result = progress;
                }
                finally
                {
                    progressLock.ExitReadLock();
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the firmware upgrade process is scheduled (not started yet).
        /// </summary>
        public bool IsScheduled
        {
            get
            {
                // Each Is property below reads Status, so each takes the read lock on its own and
                // throws once disposed.
                return Status == FirmwareUpgradeStatus.Scheduled;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the firmware upgrade process is running.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return Status == FirmwareUpgradeStatus.Running;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the firmware upgrade process is completed successfully.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                return Status == FirmwareUpgradeStatus.Completed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the firmware upgrade process errored.
        /// </summary>
        public bool IsFailed
        {
            get
            {
                return Status == FirmwareUpgradeStatus.Failed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the firmware upgrade process is cancelling.
        /// </summary>
        public bool IsCancelling
        {
            get
            {
                return Status == FirmwareUpgradeStatus.Cancelling;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the firmware upgrade process is cancelled.
        /// </summary>
        public bool IsCancelled
        {
            get
            {
                return Status == FirmwareUpgradeStatus.Cancelled;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the firmware upgrade process is not running anymore.
        /// </summary>
        public bool IsStopped
        {
            get
            {
                EnsureNotDisposed();

                statusLock.EnterReadLock();
                try
                {
                    // Scheduled, Running and Cancelling are not stopped states; TimedOut is,
                    // alongside Completed, Failed and Cancelled.
                    return (status == FirmwareUpgradeStatus.Completed) ||
                           (status == FirmwareUpgradeStatus.Failed) ||
                           (status == FirmwareUpgradeStatus.Cancelled) ||
                           (status == FirmwareUpgradeStatus.TimedOut);
                }
                finally
                {
                    statusLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Gets the physical MAC address of the network card of the device to be upgraded.
        /// </summary>
        public PhysicalAddress DeviceMacAddress { get; internal set; }

        /// <summary>
        /// Gets or sets the interval at which the upgrade operations executed while the process is running will be monitored.
        /// </summary>
        protected TimeSpan MonitorInterval
        {
            get
            {
                return monitorInterval;
            }
            set
            {
                // Values out of range are clamped rather than rejected: 100 ms becomes 500 ms, and
                // 45 s becomes 30 s.
                if (value < MIN_MONITOR_INTERVAL)
                {
                    monitorInterval = MIN_MONITOR_INTERVAL;
                }
                else if (value > MAX_MONITOR_INTERVAL)
                {
                    monitorInterval = MAX_MONITOR_INTERVAL;
                }
                else
                {
                    monitorInterval = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the period of time after which the upgrade operations executed while the process is running will be considered having timed-out.
        /// </summary>
        protected TimeSpan MonitorTimeout
        {
            get
            {
                return monitorTimeout;
            }
            set
            {
                // Clamped the same way: 30 s becomes 1 min, and 90 min becomes 60 min.
                if (value < MIN_MONITOR_TIMEOUT)
                {
                    monitorTimeout = MIN_MONITOR_TIMEOUT;
                }
                else if (value > MAX_MONITOR_TIMEOUT)
                {
                    monitorTimeout = MAX_MONITOR_TIMEOUT;
                }
                else
                {
                    monitorTimeout = value;
                }
            }
        }

        #endregion

        #region Method(s)

        /// <summary>
        /// Starts the firmware upgrade process. 
        /// Please note that this method will directly return after having started the process.
        /// A process <see cref="FirmwareUpgradeStatus"/> becomes either <see cref="FirmwareUpgradeStatus.Completed"/> or <see cref="FirmwareUpgradeStatus.Failed"/> when it stopped
        /// (method <see cref="IFirmwareUpgradeProcess.Dispose()"/>) is called. You need to "disclose" the event <see cref="FirmwareUpgradeProcessStoppedEventHandler"/> stating that the firmware upgrade process stopped.
        /// </summary>
        /// <typeparam name="T">The type of the firmware upgrade settings.</typeparam>
        /// <param name="firmwareUpgradeFilename">The firmware file name to upgrade the device from.</param>
        /// <param name="settings">The settings of the device upgrade to proceed.</param>
        public abstract void Start<T>(string firmwareUpgradeFilename, T settings) where T : FirmwareUpgradeSettings;

        /// <summary>
        /// Cancels the firmware upgrade process.
        /// Please note that this method does not wait for the process to be effectively cancelled, but instead returns immediately after having requested the cancellation.
        /// (See <see cref="WaitForCancel"/>.)
        /// </summary>
        public void Cancel()
        {
            EnsureNotDisposed();

            // Only a Scheduled or Running process can be cancelled. Calling Cancel on a Completed
            // or already Cancelling process, for example, logs the error and throws
            // InvalidOperationException.
            if (!IsScheduled && !IsRunning)
            {
                var message = string.Format(
                    "Cannot cancel firmware upgrade process (DeviceMacAddress = {0}) because the status is not Scheduled or Running but is {1}.",
                    DeviceMacAddress, Status);
                // Logged as well as thrown, so the status appears in the log even when the caller
                // catches the exception.
                log.Error(message);
                throw new InvalidOperationException(message);
            }

            // A Scheduled process whose Start has not yet created processTask also throws here,
            // because there is no task to signal or wait on.
            if (processTask == null)
            {
                var message = string.Format(
                    "Cannot cancel firmware upgrade process (DeviceMacAddress = {0}) because the internal task object is null.",
                    DeviceMacAddress);
                log.Error(message);
                throw new InvalidOperationException(message);
            }

            // The status moves to Cancelling before the token is tripped, so the running task
            // cannot see the token first. Cancel never sets Cancelled itself; that happens only when
            // SetProcessCancelled is called.
            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - requesting process cancellation.", DeviceMacAddress);

            // Update status to "Cancelling".
            Status = FirmwareUpgradeStatus.Cancelling;

            // Request process cancellation.
            cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Waits for the firmware upgrade process to cancel. Also calls the <see cref="Cancel"/> method.
        /// </summary>
        public void WaitForCancel()
        {
            // Cancel runs first and throws on any status other than Scheduled or Running, so the
            // Wait below is only reached with a non-null processTask.
            Cancel();

            // Blocks the caller until the task ends. A task that ended with an exception rethrows
            // it here wrapped in AggregateException, as Task.Wait does.
            processTask.Wait();

            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - process cancelled.", DeviceMacAddress);
        }

        /// <summary>
        /// Raises an <see cref="ObjectDisposedException"/> if this object is disposed.
        /// </summary>
        protected void EnsureNotDisposed()
        {
            if (disposed)
            {
                // The message names the base type, not the concrete subclass.
                throw new ObjectDisposedException(typeof(AbstractFirmwareUpgradeProcess).FullName);
            }
        }

        /// <summary>
        /// Updated the progress information held within the <see cref="IFirmwareUpgradeProcess.Progress"/> property. 
        /// Also sends the <see cref="OnFirmwareUpgradeProcessProgress"/> event to disclose the modified progress information.
        /// </summary>
        /// <param name="progress">The new progress information.</param>
        protected void UpdateProgress(FirmwareUpgradeProgress progress)
        {
            EnsureNotDisposed();

            if (progress == null)
            {
                throw new ArgumentNullException("progress");
            }

            // Progress is accepted only while Running. An update after Cancel has moved the status
            // to Cancelling, or after any stop, throws InvalidOperationException.
            if (Status != FirmwareUpgradeStatus.Running)
            {
                throw new InvalidOperationException(
                    string.Format(
                        "Cannot update firmware upgrade process (DeviceMacAddress = {0}) progress because the status is not Running but is {1}.",
                        DeviceMacAddress, Status));
            }

            // Update progress.
            progressLock.EnterWriteLock();
            try
            {
                // Only the reference swap is locked, and the caller's object becomes the stored
                // one, so Progress then returns that same instance.
                this.progress = progress;
            }
            finally
            {
                progressLock.ExitWriteLock();
            }

            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Progress update: {1}", DeviceMacAddress, this.progress);
            // The event is raised after the write lock is released, as with the status event.
            FireOnFirmwareUpgradeProcessProgress(new FirmwareUpgradeProcessProgressEventArgs(this.progress));
        }

        /// <summary>
        /// Sets the status to <see cref="FirmwareUpgradeStatus.Running"/>. Also sends the <see cref="OnFirmwareUpgradeProcessStarted"/> event to
        /// disclose the start of the firmware upgrade process.
        /// </summary>
        protected void SetProcessStarted()
        {
            // The order is the log entry, then StatusChanged from the setter (Scheduled to
            // Running), then Started.
            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Status changed: {1}.", DeviceMacAddress, FirmwareUpgradeStatus.Running);

            // Update status, which also fires an event.
            Status = FirmwareUpgradeStatus.Running;

            // Send event.
            FireOnFirmwareUpgradeProcessStarted();
        }

        /// <summary>
        /// Sets the status to <see cref="FirmwareUpgradeStatus.Cancelled"/>. Also sends the <see cref="OnFirmwareUpgradeProcessStopped"/> event to
        /// disclose the cancellation of the firmware upgrade process.
        /// </summary>
        protected void SetProcessCancelled()
        {
            // Stopped events for every ending except Completed report networkParametersChanged as
            // false and pass oldNetworkParameters.
            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Status changed: {1}.", DeviceMacAddress, FirmwareUpgradeStatus.Cancelled);

            // Update status, which also fires an event.
            Status = FirmwareUpgradeStatus.Cancelled;

            // Send event.
            FireOnFirmwareUpgradeProcessStopped(new FirmwareUpgradeProcessStoppedEventArgs(Status, oldFirmwareInfo, newFirmwareInfo, false, oldNetworkParameters));
        }

        /// <summary>
        /// Sets the status to <see cref="FirmwareUpgradeStatus.TimedOut"/>. Also sends the <see cref="OnFirmwareUpgradeProcessStopped"/> event to
        /// disclose the time-out of the firmware upgrade process.
        /// </summary>
        protected void SetProcessTimedOut()
        {
            // TimedOut counts as stopped in IsStopped, though no Is property tests for it alone.
            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Status changed: {1}.", DeviceMacAddress, FirmwareUpgradeStatus.TimedOut);

            // Update status, which also fires an event.
            Status = FirmwareUpgradeStatus.TimedOut;

            // Send event.
            FireOnFirmwareUpgradeProcessStopped(new FirmwareUpgradeProcessStoppedEventArgs(Status, oldFirmwareInfo, newFirmwareInfo, false, oldNetworkParameters));
        }

        /// <summary>
        /// Sets the status to <see cref="FirmwareUpgradeStatus.Failed"/>. Also sends the <see cref="OnFirmwareUpgradeProcessError"/> and <see cref="OnFirmwareUpgradeProcessStopped"/> events to
        /// disclose the failure of the firmware upgrade process.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="exception">The exception.</param>
        protected void SetProcessFailed(FirmwareUpgradeError error, string errorMessage, Exception exception)
        {
            // The exception is passed to log4net as its own argument, so its details are logged
            // with the message.
            log.Error(
                string.Format("Firmware upgrade process (DeviceMacAddress = {0}) - Status changed: {1}. Error: {2} Error message: {3}",
                              DeviceMacAddress, FirmwareUpgradeStatus.Failed, error, errorMessage), exception);

            // The Error event is raised while the status still holds its previous value, before
            // StatusChanged and Stopped, so handlers see the error first.
            FireOnFirmwareUpgradeError(new FirmwareUpgradeProcessErrorEventArgs(error, errorMessage, exception));

            // Update status, which also fires an event.
            Status = FirmwareUpgradeStatus.Failed;

            // Send event.
            FireOnFirmwareUpgradeProcessStopped(new FirmwareUpgradeProcessStoppedEventArgs(Status, oldFirmwareInfo, newFirmwareInfo, false, oldNetworkParameters));
        }

        /// <summary>
        /// Sets the status to <see cref="FirmwareUpgradeStatus.Completed"/>. Also sends the <see cref="OnFirmwareUpgradeProcessStopped"/> event to
        /// disclose the completion of the firmware upgrade process.
        /// </summary>
        protected void SetProcessCompleted()
        {
            // Computed with Network's inequality operator. The result goes into both the log entry
            // and the Stopped event, which, unlike the other endings, carries
            // newNetworkParameters.
            var networkParametersChanged = oldNetworkParameters != newNetworkParameters;
            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Status changed: {1}. New firmware info: {2} Network parameters changed: {3} Network parameters: {4}",
                           DeviceMacAddress, FirmwareUpgradeStatus.Completed, newFirmwareInfo, networkParametersChanged, newNetworkParameters);

            // Update status, which also fires an event.
            Status = FirmwareUpgradeStatus.Completed;

            // Send event.
            FireOnFirmwareUpgradeProcessStopped(new FirmwareUpgradeProcessStoppedEventArgs(Status, oldFirmwareInfo, newFirmwareInfo, networkParametersChanged, newNetworkParameters));
        }

        /// <summary>
        /// Performs the SDK operation specified by the <paramref name="sdkAction"/> and handles the related exceptions by signaling them with a
        /// <see cref="FirmwareUpgradeError"/> error.
        /// </summary>
        /// <param name="sdkAction">The <see cref="Action"/> object that executes the SDK operation.</param>
        /// <param name="errorToSignal">The error to signal in the <see cref="FirmwareUpgradeProcessErrorEventArgs"/> in case an exception occurs while executing the SDK operation.</param>
        /// <returns><c>true</c> if the operation succeeded, <c>false</c> otherwise (i.e. an exception occurred).</returns>
        protected bool ExecuteSdkOperation(Action<FirmwareUpgradeError> sdkAction, FirmwareUpgradeError errorToSignal)
        {
            try
            {
                // The action receives errorToSignal, the same value used below when it throws.
                sdkAction(errorToSignal);

                // Returns true only when the action finished without throwing.
                return true;
            }
            catch (SparkSdkException ex)
            {
                // Authentication errors override errorToSignal: Unauthorized maps to
                // InvalidCredentials and Forbidden to InsufficientPrivileges, and any other SDK
                // code reports the caller's error. Every branch ends in SetProcessFailed, so a
                // false result means the status is already Failed and both Error and Stopped have
                // been raised.
                switch (ex.ErrorCode)
                {
                    case SparkSdkErrorCode.LoginRequired:    // Invalid credentials
                        // No point in retrying with a different error message.
                        SetProcessFailed(FirmwareUpgradeError.InvalidCredentials, ex.Message, ex);
                        return false;
                    case SparkSdkErrorCode.ForbiddenRequest:      // Insufficient privileges
                        // No point in retrying with a different error message.
                        SetProcessFailed(FirmwareUpgradeError.InsufficientPrivileges, ex.Message, ex);
                        return false;
                    default:
                        SetProcessFailed(errorToSignal, ex.Message, ex);
                        return false;
                }
            }
            catch (WebException wex)
            {
                // Only an HTTP response carries a status code. When a connection fails, Response
                // is null and the code falls through to errorToSignal.
                var response = wex.Response as HttpWebResponse;
                if (response != null)
                {
                    // Only 401 is mapped here; 403 and other HTTP codes report errorToSignal,
                    // while the SDK branch above gives Forbidden its own error.
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:   // Invalid credentials
                            // No point in retrying with a different error message.
                            SetProcessFailed(FirmwareUpgradeError.InvalidCredentials, wex.Message, wex);
                            return false;
                    } 
                }

                SetProcessFailed(errorToSignal, wex.Message, wex);
                return false;
            }
            catch (Exception ex)
            {
                // Any other exception type is reported as errorToSignal with its own message.
                SetProcessFailed(errorToSignal, ex.Message, ex);
                return false;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by this object and, optionally, releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// Set to <c>true</c> if called from the public <see cref="Dispose()"/> method, <c>false</c> if called from the destructor.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose do nothing. It is set last, so Cancel and Status
            // still work during the clean-up below.
            if (!disposed)
            {
                if (disposing)
                {
                    // Try to stop the firmware upgrade process.
                    try
                    {
                        // WaitForCancel throws when the process is not Scheduled or Running or has
                        // no task, and the empty catch lets Dispose go on for a stopped or
                        // never-started process. For a running process it blocks until the task
                        // ends.
                        WaitForCancel();
                    }
                    catch (Exception)
                    {
                    }

                    // A process already cancelling is rejected by WaitForCancel, so its task is
                    // waited for here.
                    if (processTask != null && IsCancelling)
                    {
                        try
                        {
                            processTask.Wait();
                        }
                        catch (AggregateException)
                        {
                        }
                    }

                    // Dispose all managed resources
                    if (cancellationTokenSource != null)
                    {
                        // When the wait succeeded, the task has already ended before its token
                        // source and the task itself are disposed.
                        cancellationTokenSource.Dispose();
                    }
                    if (processTask != null)
                    {
                        processTask.Dispose();
                    }
                    if (statusLock != null)
                    {
                        statusLock.Dispose();
                    }
                    if (progressLock != null)
                    {
                        progressLock.Dispose();
                    }
                }

                // Release references
                cancellationTokenSource = null;
                processTask = null;
                statusLock = null;
                progressLock = null;

                // From here on Status, Progress, Cancel and UpdateProgress throw
                // ObjectDisposedException.
                disposed = true;
            }
        }

        #endregion
    }
}
