/*
 * Provides the shared machinery for a reboot job against one camera, keyed by its MAC address.
 * Subclasses implement Start and run the job on processTask, reporting progress through the
 * SetProcess helpers. Every status write goes through the Status setter, or in Cancel through a
 * private helper, and each holds statusLock only for the compare and the write, and raises the
 * status-changed event after releasing it.
 * Cancel only signals cancellationTokenSource and moves the status to Cancelling; reaching
 * Cancelled is left to whichever code calls SetProcessCancelled. Device calls wrapped in
 * ExecuteSdkOperation turn any exception into a Failed status plus error and stopped events.
 * Dispose waits for cancellation before releasing the token source, the task and the lock.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

using log4net;
using Spark.Sdk;
using Spark.Sdk.Cameras;

namespace Spark.Cameras.Services.Reboot
{
    /// <summary>
    /// A job starts Scheduled with default timings. A subclass must assign processTask in Start
    /// before Cancel can succeed, because Cancel throws while the task is null.
    /// </summary>
    public abstract class AbstractRebootProcess : IRebootProcess, IDisposable
    {
        #region Private Static Fields

        private static readonly ILog log = LogManager.GetLogger(typeof(AbstractRebootProcess));

        #endregion

        #region Protected Static Fields

        /// <summary>
        /// Bounds and default for the pause between polls: the MonitorInterval setter clamps any
        /// value into 500 ms to 30 s, and the field starts at 2 s.
        /// </summary>
        protected static readonly TimeSpan MIN_MONITOR_INTERVAL = TimeSpan.FromMilliseconds(500);
        protected static readonly TimeSpan MAX_MONITOR_INTERVAL = TimeSpan.FromSeconds(30);
        protected static readonly TimeSpan DEFAULT_MONITOR_INTERVAL = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Bounds and default for the overall monitoring time, 1 to 60 minutes, starting at 10
        /// minutes; the MonitorTimeout setter enforces them.
        /// </summary>
        protected static readonly TimeSpan MIN_MONITOR_TIMEOUT = TimeSpan.FromMinutes(1);
        protected static readonly TimeSpan MAX_MONITOR_TIMEOUT = TimeSpan.FromMinutes(60);
        protected static readonly TimeSpan DEFAULT_MONITOR_TIMEOUT = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Range of 1 to 60 seconds and default of 5 seconds for deviceApplyParametersTime, which
        /// the constructor sets to the default.
        /// </summary>
        protected static readonly TimeSpan MIN_DEVICE_APPLY_PARAMETRS_TIME = TimeSpan.FromSeconds(1);
        protected static readonly TimeSpan MAX_DEVICE_APPLY_PARAMETRS_TIME = TimeSpan.FromSeconds(60);
        protected static readonly TimeSpan DEFAULT_DEVICE_APPLY_PARAMETRS_TIME = TimeSpan.FromSeconds(5);
        
        #endregion

        #region  Protected Fields

        /// <summary>
        /// Device SDK used by subclasses; the constructor guarantees it is never null.
        /// </summary>
        protected IAtomicSdk sdk;

        /// <summary>
        /// Backing field for Status; read or write it only under statusLock, or through the Status
        /// property, so concurrent readers and writers see consistent values.
        /// </summary>
        protected RebootProcessStatus status;
        protected ReaderWriterLockSlim statusLock;

        /// <summary>
        /// Cancel signals this source; the work on processTask reads its token.
        /// </summary>
        protected CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Stays null until a subclass assigns it. Cancel throws while it is null, and
        /// WaitForCancel and Dispose wait on it or release it.
        /// </summary>
        protected Task processTask;

        #endregion
        
        #region Private Fields

        private TimeSpan monitorInterval;
        private TimeSpan monitorTimeout;

        private TimeSpan deviceApplyParametersTime;

        /// <summary>
        /// Set once by Dispose(bool); from then on EnsureNotDisposed makes Status and Cancel throw
        /// ObjectDisposedException.
        /// </summary>
        private bool disposed;
        
        #endregion
        
        #region Constructors

        /// <summary>
        /// All arguments are checked before any field is assigned, so a rejected call leaves
        /// nothing half-initialised behind.
        /// </summary>
        protected AbstractRebootProcess(
            PhysicalAddress deviceMacAddress,
            IAtomicSdk sdk)
        {
            if (deviceMacAddress == null)
            {
                throw new ArgumentNullException("deviceMacAddress");
            }

            if (sdk == null)
            {
                throw new ArgumentNullException("sdk");
            }

            if (PhysicalAddress.None.Equals(deviceMacAddress))
            {
                throw new ArgumentException("deviceMacAddress");
            }

            this.sdk = sdk;
            this.DeviceMacAddress = deviceMacAddress;

            // Every job begins Scheduled, so it can be cancelled before it runs, provided
            // processTask has been assigned.
            this.status = RebootProcessStatus.Scheduled;

            // SupportsRecursion lets a thread that already holds this lock enter it again rather
            // than getting a LockRecursionException.
            this.statusLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            this.cancellationTokenSource = new CancellationTokenSource();
            this.processTask = null;

            // The defaults are written straight to the fields, bypassing the clamping setters;
            // each default already lies within its range.
            this.monitorInterval = DEFAULT_MONITOR_INTERVAL;
            this.monitorTimeout = DEFAULT_MONITOR_TIMEOUT;

            this.deviceApplyParametersTime = DEFAULT_DEVICE_APPLY_PARAMETRS_TIME;
        }

        #endregion
        
        #region IRebootProcess Members

        /// <summary>
        /// Starts execution of a reboot process.
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// Each of these Is flags reads Status once, so it takes the read lock and throws after
        /// disposal.
        /// </summary>
        public bool IsCancelled
        {
            get
            {
                return this.Status == RebootProcessStatus.Cancelled;
            }
        }

        public bool IsCancelling
        {
            get
            {
                return this.Status == RebootProcessStatus.Cancelling;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return this.Status == RebootProcessStatus.Completed;
            }
        }

        public bool IsFailed
        {
            get
            {
                return this.Status == RebootProcessStatus.Failed;
            }
        }

        public bool IsRunning
        {
            get
            {
                return this.Status == RebootProcessStatus.Running;
            }
        }

        public bool IsScheduled
        {
            get
            {
                return this.Status == RebootProcessStatus.Scheduled;
            }
        }

        public bool IsStopped
        {
            get
            {
                // One read lock covers all four comparisons, so they see a single value.
                // Cancelling returns false here.
                this.statusLock.EnterReadLock();

                try
                {
                    return this.status == RebootProcessStatus.Completed
                        || this.status == RebootProcessStatus.Failed
                        || this.status == RebootProcessStatus.Cancelled
                        || this.status == RebootProcessStatus.TimedOut;
                }
                finally
                {
                    this.statusLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Gets the current status of a process execution.
        /// </summary>
        public RebootProcessStatus Status
        {
            get
            {
                EnsureNotDisposed();

                this.statusLock.EnterReadLock();

                try
                {
                    return this.status;
                }
                finally
                {
                    this.statusLock.ExitReadLock();
                }
            }
            // Only one thread at a time may hold the upgradeable lock, so two concurrent setters
            // cannot both see the same old value. The write lock is taken only when the value
            // actually differs.
            set
            {
                EnsureNotDisposed();

                bool statusChanged = false;
                // Placeholder only. It is read only when statusChanged is true, and by then it
                // holds the real previous status.
                RebootProcessStatus oldStatus = RebootProcessStatus.Scheduled;

                this.statusLock.EnterUpgradeableReadLock();

                try
                {
                    if (this.status != value)
                    {
                        statusChanged = true;
                        oldStatus = this.status;

                        this.statusLock.EnterWriteLock();

                        try
                        {
                            this.status = value;
                        }
                        finally
                        {
                            this.statusLock.ExitWriteLock();
                        }
                    }
                }
                finally
                {
                    this.statusLock.ExitUpgradeableReadLock();
                }

                // The event fires after every lock is released, so handlers may read or set
                // Status. Example: setting Running while already Running raises nothing. Setting
                // Cancelling while Running raises one event, with old value Running and new value
                // Cancelling.
                if (statusChanged)
                {
                    FireOnRebootProcessStatusChanged(new RebootProcessStatusChangedEventArgs(oldStatus, value));
                }
            }
        }

        /// <summary>
        /// Gets the MAC address of camera managed by the process.
        /// </summary>
        public PhysicalAddress DeviceMacAddress
        {
            get;
            // The constructor sets it; the internal setter also lets other code in this assembly
            // reassign it.
            internal set;
        }

        #endregion IRebootProcess Members

        #region Protected Properties
        protected TimeSpan MonitorInterval
        {
            get
            {
                return this.monitorInterval;
            }
            // Out-of-range values are clamped instead of rejected: 100 ms is stored as 500 ms, 45
            // s as 30 s, and 5 s is kept unchanged.
            set
            {
                if (value < MIN_MONITOR_INTERVAL)
                {
                    this.monitorInterval = MIN_MONITOR_INTERVAL;
                }
                else if (value > MAX_MONITOR_INTERVAL)
                {
                    this.monitorInterval = MAX_MONITOR_INTERVAL;
                }
                else
                {
                    this.monitorInterval = value;
                }
            }
        }

        protected TimeSpan MonitorTimeout
        {
            get
            {
                return this.monitorTimeout;
            }
            // Clamps the same way: 30 s becomes 1 minute, 2 hours becomes 60 minutes, and 15
            // minutes is kept.
            set
            {
                if (value < MIN_MONITOR_TIMEOUT)
                {
                    this.monitorTimeout = MIN_MONITOR_TIMEOUT;
                }
                else if (value > MAX_MONITOR_TIMEOUT)
                {
                    this.monitorTimeout = MAX_MONITOR_TIMEOUT;
                }
                else
                {
                    this.monitorTimeout = value;
                }
            }
        }

        /// <summary>
        /// Called at the start of Status and Cancel; throws once Dispose(bool) has set disposed.
        /// </summary>
        // time the device takes to go down for the restart before it is polled.
        protected TimeSpan DeviceApplyParametersTime
        {
            get
            {
                return this.deviceApplyParametersTime;
            }
            set
            {
                if (value < MIN_DEVICE_APPLY_PARAMETRS_TIME)
                {
                    this.deviceApplyParametersTime = MIN_DEVICE_APPLY_PARAMETRS_TIME;
                }
                else if (value > MAX_DEVICE_APPLY_PARAMETRS_TIME)
                {
                    this.deviceApplyParametersTime = MAX_DEVICE_APPLY_PARAMETRS_TIME;
                }
                else
                {
                    this.deviceApplyParametersTime = value;
                }
            }
        }

        protected void EnsureNotDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(typeof(AbstractRebootProcess).FullName);
            }
        }

        #endregion Protected Properties
        
        #region Events

        public event RebootProcessErrorEventHandler OnRebootProcessError;
        public event RebootProcessStoppedEventHandler OnRebootProcessStopped;
        public event EventHandler OnRebootProcessStarted;
        public event RebootProcessStatusChangedEventHandler OnRebootProcessStatusChanged;

        #endregion
        
        #region Protected Methods

        #region Fire Events
        /// <summary>
        /// Each Fire method invokes its handlers synchronously on the calling thread. An exception
        /// thrown by a handler therefore propagates into the caller, such as a SetProcess helper.
        /// </summary>
        protected void FireOnRebootProcessStarted()
        {
            if (this.OnRebootProcessStarted != null)
            {
                this.OnRebootProcessStarted(this, EventArgs.Empty);
            }
        }

        protected void FireOnRebootProcessStopped(RebootProcessStoppedEventArgs e)
        {
            if (this.OnRebootProcessStopped != null)
            {
                this.OnRebootProcessStopped(this, e);
            }
        }

        protected void FireOnRebootProcessStatusChanged(RebootProcessStatusChangedEventArgs e)
        {
            if (this.OnRebootProcessStatusChanged != null)
            {
                this.OnRebootProcessStatusChanged(this, e);
            }
        }

        protected void FireOnRebootError(RebootProcessErrorEventArgs e)
        {
            if (this.OnRebootProcessError != null)
            {
                this.OnRebootProcessError(this, e);
            }
        }
        #endregion
        
        /// <summary>
        /// Cancels execution of a reboot process.
        /// This method does not wait for the cancellation to complete.
        /// It can be used to request a cancellation from the UI thread.
        /// </summary>
        public void Cancel()
        {
            EnsureNotDisposed();

            // Only Scheduled or Running may be cancelled, so a second Cancel finds Cancelling and
            // throws. Each check reads Status separately.
            if (!IsScheduled && !IsRunning)
            {
                string message = string.Format("Cannot cancel reboot process (DeviceMacAddress = {0}) " +
                    "because the status is not Scheduled or Running but is {1}.", DeviceMacAddress, Status);

                log.Error(message);
                throw new InvalidOperationException(message);
            }

            // A Scheduled job whose task was never created cannot be cancelled.
            if (this.processTask == null)
            {
                string message = string.Format("Cannot cancel reboot process (DeviceMacAddress = {0}) because the internal task object is null.", DeviceMacAddress);

                log.Error(message);
                throw new InvalidOperationException(message);
            }
            
            log.InfoFormat("Reboot process (DeviceMacAddress = {0}) - requesting process cancellation.", this.DeviceMacAddress);

            // The status moves to Cancelling only while it is still Scheduled or Running, and
            // before the token is signalled.
            if (TrySetCancelling())
            {
                cancellationTokenSource.Cancel();
            }
        }

        private bool TrySetCancelling()
        {
            RebootProcessStatus oldStatus;

            this.statusLock.EnterWriteLock();

            try
            {
                oldStatus = this.status;
                if (oldStatus != RebootProcessStatus.Scheduled && oldStatus != RebootProcessStatus.Running)
                {
                    return false;
                }

                this.status = RebootProcessStatus.Cancelling;
            }
            finally
            {
                this.statusLock.ExitWriteLock();
            }

            FireOnRebootProcessStatusChanged(new RebootProcessStatusChangedEventArgs(oldStatus, RebootProcessStatus.Cancelling));
            return true;
        }


        /// <summary>
        /// Cancels execution of a reboot process.
        /// This method blocks until the execution is cancelled.
        /// </summary>
        public void WaitForCancel()
        {
            // Whenever Cancel throws, this method throws as well, without waiting.
            Cancel();

            // Blocks until processTask ends. If the task faulted or was cancelled through the
            // token, Wait throws AggregateException and the log line is skipped.
            processTask.Wait();
            log.InfoFormat("Reboot process (DeviceMacAddress = {0}) - process cancelled.", this.DeviceMacAddress);
        }

        #region Process Status changes

        /// <summary>
        /// Status becomes Running, raising the status-changed event, before the started event
        /// fires.
        /// </summary>
        protected void SetProcessStarted()
        {
            log.InfoFormat("Reboot process (DeviceMacAddress = {0}) - Status changed: {1}.", this.DeviceMacAddress, RebootProcessStatus.Running);

            this.Status = RebootProcessStatus.Running;
            FireOnRebootProcessStarted();
        }

        protected void SetProcessCancelled()
        {
            log.InfoFormat("Reboot process (DeviceMacAddress = {0}) - Status changed: {1}.", this.DeviceMacAddress, RebootProcessStatus.Cancelled);

            this.Status = RebootProcessStatus.Cancelled;
            // The stopped event arguments read Status again, so they carry whatever value it holds
            // at that moment.
            FireOnRebootProcessStopped(new RebootProcessStoppedEventArgs(this.Status));
        }

        /// <summary>
        /// TimedOut ends the job, raises the stopped event, and IsStopped counts it.
        /// </summary>
        protected void SetProcessTimedOut()
        {
            log.InfoFormat("Reboot process (DeviceMacAddress = {0}) - Status changed: {1}.", this.DeviceMacAddress, RebootProcessStatus.TimedOut);

            this.Status = RebootProcessStatus.TimedOut;
            FireOnRebootProcessStopped(new RebootProcessStoppedEventArgs(this.Status));
        }

        /// <summary>
        /// Order: log, then the error event, then the change to Failed with its status-changed
        /// event, then stopped. Error handlers therefore still see the previous status.
        /// </summary>
        protected void SetProcessFailed(string errorMessage, Exception exception)
        {
            log.Error(
                string.Format(
                    "Reboot process (DeviceMacAddress = {0}) - Status changed: {1}. Error message: {2}",
                        this.DeviceMacAddress, RebootProcessStatus.Failed, errorMessage),
                exception);

            FireOnRebootError(new RebootProcessErrorEventArgs(errorMessage, exception));

            this.Status = RebootProcessStatus.Failed;
            FireOnRebootProcessStopped(new RebootProcessStoppedEventArgs(this.Status));
        }

        protected void SetProcessCompleted()
        {
            log.InfoFormat("Reboot process (DeviceMacAddress = {0}) - Status changed: {1}.", this.DeviceMacAddress, RebootProcessStatus.Completed);

            this.Status = RebootProcessStatus.Completed;
            FireOnRebootProcessStopped(new RebootProcessStoppedEventArgs(this.Status));

        }
        #endregion
        
        #region  Calling SDK
        
        /// <summary>
        /// Returns true when sdkAction completes. It returns false after any exception, which by
        /// then has set Failed and raised the error and stopped events. Nothing is rethrown, so the
        /// caller learns of the failure only from the result; exceptions thrown by those event
        /// handlers do escape from the catch block.
        /// </summary>
        protected bool ExecuteSdkOperation(Action sdkAction)
        {
            try
            {
                sdkAction();
                return true;
            }
            catch (SparkSdkException exc)
            {
                switch (exc.ErrorCode)
                {
                    case SparkSdkErrorCode.DEVICENEWTORKADDRESSNOTFOUND:
                        // No need to raise the error event now because the status changed and error events are fired inside.
                        SetProcessFailed(exc.Message, exc);
                        break;
                    case SparkSdkErrorCode.DEVICENEWPASSWORDISWRONG:
                        // No need to raise the error event now because the status changed and error events are fired inside.
                        SetProcessFailed(exc.Message, exc);
                        break;
                    default:
                        // No need to raise the error event now because the status changed and error events are fired inside.
                        SetProcessFailed(exc.Message, exc);
                        break;
                }
                return false;
            }
            catch (WebException exc)
            {
                var response = exc.Response as HttpWebResponse;
                if (response != null)
                {
                    HttpStatusCode statusCode = response.StatusCode;
                    // No need to raise the error event now because the status changed and error events are fired inside.
                    SetProcessFailed(exc.Message, exc);
                }
                else
                {
                    // No need to raise the error event now because the status changed and error events are fired inside.
                    SetProcessFailed(exc.Message, exc);
                }
                return false;
            }
            catch (Exception exc)
            {
                // No need to raise the error event now because the status changed and error events are fired inside.
                SetProcessFailed(exc.Message, exc);
                return false;
            }
        }
        #endregion

        #region IDispoable Members

        /// <summary>
        /// Runs the managed cleanup in Dispose(bool) and tells the garbage collector not to
        /// finalize this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        #endregion

        #endregion Protected Methods

        /// <summary>
        /// Runs only once; later calls see disposed and do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    try
                    {
                        // Cancels and waits so the task has ended before its token source and the
                        // lock it reads are disposed. Any failure here, such as a job already
                        // stopped or never given a task, is swallowed so that cleanup continues.
                        WaitForCancel();
                    }
                    catch(Exception)
                    {
                        // NOP
                    }

                    try
                    {
                        // Waits for a task still running, unless this call comes from that task.
                        if (this.processTask != null && Task.CurrentId != this.processTask.Id)
                        {
                            this.processTask.Wait();
                        }
                    }
                    catch(Exception)
                    {
                        // NOP
                    }

                    if(this.cancellationTokenSource != null)
                    {
                        this.cancellationTokenSource.Dispose();
                    }

                    if(this.processTask != null && this.processTask.IsCompleted)
                    {
                        this.processTask.Dispose();
                    }

                    if (this.statusLock != null)
                    {
                        this.statusLock.Dispose();
                    }
                }

                // The references are cleared whether or not disposing is true.
                this.cancellationTokenSource = null;
                this.processTask = null;
                this.statusLock = null;

                disposed = true;
            }
        }
    }
}
