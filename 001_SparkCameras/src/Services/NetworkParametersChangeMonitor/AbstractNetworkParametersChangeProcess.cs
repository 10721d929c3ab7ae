/*
 * Runs one network settings change on a camera as a background task and reports its progress
 * through a lock-guarded status and a set of events. Start queues a task that reads the current
 * settings through the SDK, sends the new ones and waits for the device to apply them. It then
 * polls GetNetwork until the device answers or the timeout passes, checking the cancellation token
 * between every step. Each outcome goes through one SetProcess helper, which sets Status (raising
 * a status-changed event) and then raises the stopped event. Cancel, WaitForCancel and Dispose
 * share the token source and the task that Start creates, so Start must have run before Cancel can
 * succeed.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using System.Net.NetworkInformation;

namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    public abstract class AbstractNetworkParametersChangeProcess : INetworkParametersChangeProcess, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AbstractNetworkParametersChangeProcess));

        /// <summary>
        /// Bounds and defaults for the three timing properties. The protected setters clamp any
        /// value into its MIN and MAX pair rather than rejecting it.
        /// </summary>
        protected static readonly TimeSpan MIN_MONITOR_INTERVAL = TimeSpan.FromMilliseconds(500.0);
        protected static readonly TimeSpan MAX_MONITOR_INTERVAL = TimeSpan.FromSeconds(30.0);
        protected static readonly TimeSpan DEFAULT_MONITOR_INTERVAL = TimeSpan.FromSeconds(2.0);
        protected static readonly TimeSpan MIN_MONITOR_TIMEOUT = TimeSpan.FromMinutes(1.0);
        protected static readonly TimeSpan MAX_MONITOR_TIMEOUT = TimeSpan.FromMinutes(60.0);
        protected static readonly TimeSpan DEFAULT_MONITOR_TIMEOUT = TimeSpan.FromMinutes(10.0);
        protected static readonly TimeSpan MIN_DEVICE_APPLY_PARAMETRS_TIME = TimeSpan.FromSeconds(1.0);
        protected static readonly TimeSpan MAX_DEVICE_APPLY_PARAMETRS_TIME = TimeSpan.FromSeconds(60.0);
        protected static readonly TimeSpan DEFAULT_DEVICE_APPLY_PARAMETRS_TIME = TimeSpan.FromSeconds(5.0);

        protected Spark.Sdk.Cameras.IAtomicSdk sdk;
        protected NetworkParametersChangeStatus status;
        /// <summary>
        /// Guards only the status field. Recursion is allowed, so a thread that holds it may take
        /// it again.
        /// </summary>
        protected ReaderWriterLockSlim statusLock;
        /// <summary>
        /// Start captures its token and Cancel signals it. The task also waits on the token's
        /// WaitHandle, so a cancel ends a pending wait at once.
        /// </summary>
        protected CancellationTokenSource cancellationTokenSource;
        protected Task processTask;
        /// <summary>
        /// Both start as empty Network objects, so the stopped event has an object to report even
        /// if the process stops before the first GetNetwork call.
        /// </summary>
        protected Spark.Sdk.Cameras.Sys.Network.Network oldNetworkParameters;
        protected Spark.Sdk.Cameras.Sys.Network.Network newNetworkParameters;
        private TimeSpan monitorInterval;
        private TimeSpan monitorTimeout;
        private TimeSpan deviceApplyParametersTime;
        private bool disposed;

        protected AbstractNetworkParametersChangeProcess(PhysicalAddress deviceMacAddress, Spark.Sdk.Cameras.IAtomicSdk sdk)
        {
            if (deviceMacAddress == null)
            {
                throw new ArgumentNullException("deviceMacAddress");
            }
            if (sdk == null)
            {
                throw new ArgumentNullException("sdk");
            }
            // http://stackoverflow.com/questions/18399249/are-operator-and-object-referenceequals-always-equivalent
            if (deviceMacAddress == PhysicalAddress.None) // comparing object references (physical mac address none)
            {
                throw new ArgumentException("deviceMacAddress");
            }

            this.sdk = sdk;
            this.DeviceMacAddress = deviceMacAddress;
            // Every process begins Scheduled with a 2 s poll interval, a 10 min timeout and a 5 s
            // apply wait. A derived class may change these through the protected setters.
            this.status = NetworkParametersChangeStatus.Scheduled;
            this.statusLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            this.cancellationTokenSource = new CancellationTokenSource();
            this.processTask = null;
            this.oldNetworkParameters = new Spark.Sdk.Cameras.Sys.Network.Network();
            this.newNetworkParameters = new Spark.Sdk.Cameras.Sys.Network.Network();
            this.monitorInterval = DEFAULT_MONITOR_INTERVAL;
            this.monitorTimeout = DEFAULT_MONITOR_TIMEOUT;
            this.deviceApplyParametersTime = DEFAULT_DEVICE_APPLY_PARAMETRS_TIME;
        }

        /// <summary>
        /// Gets the process status.
        /// </summary>
        public NetworkParametersChangeStatus Status
        {
            get
            {
                this.EnsureNotDisposed();
                // Throws ObjectDisposedException after Dispose. The Is flags below all read
                // through this getter and share that check.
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
            set
            {
                this.EnsureNotDisposed();
                bool isStatusChanged = false;
                NetworkParametersChangeStatus oldStatus = NetworkParametersChangeStatus.Scheduled;
                // The upgradeable lock makes the comparison and the write one atomic step, and the
                // write lock is taken only when the value really changes.
                this.statusLock.EnterUpgradeableReadLock();
                try
                {
                    if (this.status != value)
                    {
                        isStatusChanged = true;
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

                // The event is raised after the lock is released and only on a real change. For
                // example, assigning Cancelled twice raises it once, with the earlier status as
                // the old value.
                if (isStatusChanged)
                {
                    this.FireOnNetworkParametersChangeProcessStatusChanged(new NetworkParametersChangeProcessStatusChangedEventArgs(oldStatus, value));
                }
            }
        }

        /// <summary>
        /// Flag that specify if the process is scheduled
        /// </summary>
        public bool IsScheduled
        {
            get
            {
                return this.Status == NetworkParametersChangeStatus.Scheduled;
            }
        }

        /// <summary>
        /// Flag that specify if the process is running
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return this.Status == NetworkParametersChangeStatus.Running;
            }
        }

        /// <summary>
        /// Flag that specify if the process completed
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                return this.Status == NetworkParametersChangeStatus.Completed;
            }
        }

        /// <summary>
        /// Flag that specify if the process failed
        /// </summary>
        public bool IsFailed
        {
            get
            {
                return this.Status == NetworkParametersChangeStatus.Failed;
            }
        }

        /// <summary>
        /// Flag that specify if the process is cancelling
        /// </summary>
        public bool IsCancelling
        {
            get
            {
                return this.Status == NetworkParametersChangeStatus.Cancelling;
            }
        }

        /// <summary>
        /// Flag that specify if the process cancelled
        /// </summary>
        public bool IsCancelled
        {
            get
            {
                return this.Status == NetworkParametersChangeStatus.Cancelled;
            }
        }

        /// <summary>
        /// Flag that specify if the process stopped
        /// </summary>
        public bool IsStopped
        {
            get
            {
                // Reads the field directly rather than through Status, so it skips the disposed
                // check. Only Completed, Failed, Cancelled and TimedOut count as stopped;
                // Scheduled, Running and Cancelling do not.
                this.statusLock.EnterReadLock();
                try
                {
                    return this.status == NetworkParametersChangeStatus.Completed || this.status == NetworkParametersChangeStatus.Failed || this.status == NetworkParametersChangeStatus.Cancelled || this.status == NetworkParametersChangeStatus.TimedOut;
                }
                finally
                {
                    this.statusLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Returns the device mac address
        /// </summary>
        public PhysicalAddress DeviceMacAddress
        {
            get;
            // Settable only within the assembly. The constructor sets it to the validated address.
            internal set;
        }

        // time between retries to get network parameters
        protected TimeSpan MonitorInterval
        {
            get
            {
                return this.monitorInterval;
            }
            set
            {
                // For example, 100 ms becomes 500 ms and 45 s becomes 30 s.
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

        // the time before the monitor process times out
        protected TimeSpan MonitorTimeout
        {
            get
            {
                return this.monitorTimeout;
            }
            set
            {
                // For example, 30 s becomes 1 min and 90 min becomes 60 min.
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

        // time required by the device to apply and set the network parameters.
        protected TimeSpan DeviceApplyParametersTime
        {
            get
            {
                return this.deviceApplyParametersTime;
            }
            set
            {
                // For example, 0.5 s becomes 1 s and 2 min becomes 60 s.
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

        /// <summary>
        /// Returns at once, and the work runs on the task stored in processTask, which Cancel and
        /// WaitForCancel rely on. Each argument and its counterpart ending in 2 are passed to
        /// SetNetwork unchanged.
        /// </summary>
        public virtual void Start(string hostname, string hostname2, bool? dhcp, bool? dhcp2, string ip, string ip2, string mask, string mask2, string dns, string dns2, string gateway, string gateway2, int? httpPort, int? httpPort2, int? rtspPort, int? rtspPort2, int? maxKbps, int? maxKbps2, ushort? sparkProtocolTcpPort, ushort? sparkProtocolTcpPortRange)
        {
            // The token is checked inside the body; StartNew gets none, so the body always runs.
            CancellationToken ct = this.cancellationTokenSource.Token;
            this.processTask = Task.Factory.StartNew(() =>
            {
                // first run check (immediate cancellation)
                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                // Moves the status from Scheduled to Running and raises the started event. The
                // check after it catches a cancel that arrived in the meantime.
                this.SetProcessStarted();

                // second run check
                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - getting network parameters before the change...", this.DeviceMacAddress);

                // When ExecuteSdkOperation returns false it has already marked the process Failed
                // and raised the stopped event, so the task only has to return.
                if (!this.ExecuteSdkOperation(() =>
                {
                    this.oldNetworkParameters = this.sdk.GetNetwork();
                    // The new parameters start as the same object as the old ones and keep the
                    // pre-change values until polling replaces them.
                    this.newNetworkParameters = this.oldNetworkParameters;
                    log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - Network parameters before the change: {1}", this.DeviceMacAddress, this.oldNetworkParameters);
                })) { return; }
                
                // third run check
                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - Start setting new parameters.", this.DeviceMacAddress);
                log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - MonitorInterval: {1} seconds - MonitorTimeout: {2} seconds - DeviceApplyParametersTime: {3} seconds.",
                    this.DeviceMacAddress, this.MonitorInterval.TotalSeconds, this.MonitorTimeout.TotalSeconds, this.DeviceApplyParametersTime.TotalSeconds);

                // If SetNetwork throws, no polling happens and the stopped event reports the
                // parameters read above.
                if (!this.ExecuteSdkOperation(() =>
                    {
                        this.sdk.SetNetwork(
                            hostname, hostname2, dhcp, dhcp2, ip, ip2, mask, mask2, dns, dns2, gateway, gateway2, httpPort, httpPort2, rtspPort, rtspPort2, maxKbps, maxKbps2,
                            sparkProtocolTcpPort, sparkProtocolTcpPortRange);
                        log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - parameters successfully applied.", this.DeviceMacAddress);
                    })) { return; }

                // fourth run check
                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                try
                {
                    log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - start monitoring network parameters change process. Wait {1} seconds before trying to get new network parameters from the device...", this.DeviceMacAddress, this.deviceApplyParametersTime.TotalSeconds);
                    // The timeout clock starts before the apply wait, so the apply time counts
                    // against MonitorTimeout. With the defaults, the first poll runs about 7 s in
                    // (5 s apply plus a 2 s interval), and polling gives up once 600 s have passed
                    // since this point.
                    DateTime timer = DateTime.UtcNow;

                    // wait while the device is apply parameters
                    if (ct.WaitHandle.WaitOne(this.DeviceApplyParametersTime))
                    {
                        this.SetProcessCancelled();
                        return;
                    }

                    // If changed, modifies the http port inside the kernel, which will make it possible to connect to the new port.
                    // For example if we change the httpport from 80 to 81 we will have to connect using this url: http://192.168.0.2:81/xml/get/network
                    if (httpPort.HasValue && httpPort.Value != this.oldNetworkParameters.Primary.HttpPort)
                    {
                        // The port is compared with the primary port read before the change. If no
                        // port was given, or it is unchanged, sdk.Port is left as it was.
                        this.sdk.Port = httpPort.Value;
                    }

                    // start polling the device to get the new network parameters
                    while (true)
                    {
                        // wait the monitor interval
                        if (ct.WaitHandle.WaitOne(this.MonitorInterval))
                        {
                            this.SetProcessCancelled();
                            return;
                        }
                        // Checked after each interval wait and before each read, so no read starts
                        // once the timeout has passed.
                        if ((DateTime.UtcNow - timer) >= this.MonitorTimeout)
                        {
                            this.SetProcessTimedOut();
                            return;
                        }

                        log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - getting new network parameters...", this.DeviceMacAddress, this.status);

                        try
                        {
                            this.newNetworkParameters = this.sdk.GetNetwork();
                            log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - New network parameters: {1}.", this.DeviceMacAddress, this.newNetworkParameters);
                            // The first successful read ends polling, whatever values the device
                            // returns.
                            break;
                        }
                        catch (WebException ew)
                        {
                            // These three statuses are expected while the device restarts its
                            // network, and they only lead to another poll. Any other WebException
                            // is rethrown to the outer catch and fails the process.
                            if (ew.Status == WebExceptionStatus.Timeout || ew.Status == WebExceptionStatus.ConnectFailure || ew.Status == WebExceptionStatus.ConnectionClosed)
                            {
                                // this is likely to happen since the device changed the network parameters in this way is refusing the connection
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any exception from setting sdk.Port or from GetNetwork lands here and marks
                    // the process Failed, except the three retried WebExceptions.
                    this.SetProcessFailed(exception.Message, exception);
                    return;
                }

                // final run check
                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                // Reached only after a successful read with no pending cancel. A cancel that
                // arrives just before the check above still ends the process as Cancelled, with
                // the old parameters in the stopped event.
                this.SetProcessCompleted();
            },
            CancellationToken.None);
        }

        /// <summary>
        /// Cancel the process.
        /// </summary>
        public void Cancel()
        {
            this.EnsureNotDisposed();

            // Only Scheduled or Running processes can be cancelled. A second call after
            // Cancelling, or any call once a final status is set, throws.
            if (!this.IsScheduled && !this.IsRunning)
            {
                string errorMessage = string.Format("Cannot cancel network parameters change process (DeviceMacAddress = {0}) because the status is not Scheduled or Running but is {1}.", this.DeviceMacAddress, this.Status);
                log.Error(errorMessage);
                throw new InvalidOperationException(errorMessage);
            }

            // processTask stays null until Start runs, so cancelling a process that was never
            // started throws even though its status is Scheduled.
            if (this.processTask == null)
            {
                string errorMessage = string.Format("Cannot cancel network parameters change process (DeviceMacAddress = {0}) because the internal task object is null.", this.DeviceMacAddress);
                log.Error(errorMessage);
                throw new InvalidOperationException(errorMessage);
            }

            log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - requesting process cancellation.", this.DeviceMacAddress);

            // The status becomes Cancelling before the token is signalled. The task then reaches
            // its next check or wait and sets Cancelled itself.
            this.Status = NetworkParametersChangeStatus.Cancelling;
            this.cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Cancels this process and waits for its end.
        /// </summary>
        public void WaitForCancel()
        {
            this.Cancel();
            // Blocks until the task body returns. If the process has already stopped, Cancel
            // throws first, so this wait is not reached.
            this.processTask.Wait();
            log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - process cancelled.", this.DeviceMacAddress);
        }

        // internal methods

        protected void EnsureNotDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(typeof(AbstractNetworkParametersChangeProcess).FullName);
            }
        }
        protected void SetProcessStarted()
        {
            log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - Status changed: {1}.", this.DeviceMacAddress, NetworkParametersChangeStatus.Running);
            // The status-changed event is raised before the started event.
            this.Status = NetworkParametersChangeStatus.Running;
            this.FireOnNetworkParametersChangeProcessStarted();
        }
        protected void SetProcessCancelled()
        {
            log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - Status changed: {1}.", this.DeviceMacAddress, NetworkParametersChangeStatus.Cancelled);
            this.Status = NetworkParametersChangeStatus.Cancelled;
            // Cancelled, timed-out and failed outcomes all report the pre-change parameters. Only
            // completion reports the newly read ones.
            this.FireOnNetworkParametersChangeProcessStopped(new NetworkParametersChangeProcessStoppedEventArgs(this.Status, this.oldNetworkParameters));
        }
        protected void SetProcessTimedOut()
        {
            log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - Status changed: {1}.", this.DeviceMacAddress, NetworkParametersChangeStatus.TimedOut);
            this.Status = NetworkParametersChangeStatus.TimedOut;
            this.FireOnNetworkParametersChangeProcessStopped(new NetworkParametersChangeProcessStoppedEventArgs(this.Status, this.oldNetworkParameters));
        }
        protected void SetProcessFailed(string errorMessage, Exception exception)
        {
            log.Error(string.Format("Network parameters change process (DeviceMacAddress = {0}) - Status changed: {1}. Error message: {2}", this.DeviceMacAddress, NetworkParametersChangeStatus.Failed, errorMessage), exception);
            // The error event fires before the status changes, so its handlers still see the
            // earlier status, normally Running.
            this.FireOnNetworkParametersChangeError(new NetworkParametersChangeProcessErrorEventArgs(errorMessage, exception));
            this.Status = NetworkParametersChangeStatus.Failed;
            this.FireOnNetworkParametersChangeProcessStopped(new NetworkParametersChangeProcessStoppedEventArgs(this.Status, this.oldNetworkParameters));
        }
        protected void SetProcessCompleted()
        {
            log.InfoFormat("Network parameters change process (DeviceMacAddress = {0}) - Status changed: {1}. Network parameters: {2}", this.DeviceMacAddress, NetworkParametersChangeStatus.Completed, this.newNetworkParameters);
            this.Status = NetworkParametersChangeStatus.Completed;
            this.FireOnNetworkParametersChangeProcessStopped(new NetworkParametersChangeProcessStoppedEventArgs(this.Status, this.newNetworkParameters));
        }
        /// <summary>
        /// Runs one SDK call and turns any exception into a Failed status. It returns true on
        /// success and false after SetProcessFailed has run. Every catch branch ends the same way,
        /// using the exception's message as the error text.
        /// </summary>
        protected bool ExecuteSdkOperation(Action sdkAction)
        {
            try
            {
                sdkAction();
                return true;
            }
            catch (Spark.Sdk.SparkSdkException exception)
            {
                switch (exception.ErrorCode)
                {
                    // remote call failed
                    case Spark.Sdk.SparkSdkErrorCode.FailedToFulfillTheRequest:
                        this.SetProcessFailed(exception.Message, exception);
                        return false;
                    // remote call not found
                    case Spark.Sdk.SparkSdkErrorCode.FunctionNotImplemented:
                        this.SetProcessFailed(exception.Message, exception);
                        return false;
                    default:
                        this.SetProcessFailed(exception.Message, exception);
                        return false;
                }
            }
            catch (WebException exception)
            {
                HttpWebResponse response = exception.Response as HttpWebResponse;
                if (response != null)
                {
                    HttpStatusCode statusCode = response.StatusCode;
                    this.SetProcessFailed(exception.Message, exception);
                    return false;
                }
                else
                {
                    this.SetProcessFailed(exception.Message, exception);
                    return false;
                }
            }
            catch (Exception exception)
            {
                this.SetProcessFailed(exception.Message, exception);
                return false;
            }
        }

        // event notification code

        public event EventHandler OnNetworkParametersChangeProcessStarted;
        public event NetworkParametersChangeProcessStoppedEventHandler OnNetworkParametersChangeProcessStopped;
        public event NetworkParametersChangeProcessStatusChangedEventHandler OnNetworkParametersChangeProcessStatusChanged;
        public event NetworkParametersChangeProcessErrorEventHandler OnNetworkParametersChangeProcessError;

        /// <summary>
        /// Each Fire method runs its handlers synchronously on the calling thread. That is the
        /// background task for every event except the Cancelling status change, which is raised on
        /// the thread that called Cancel.
        /// </summary>
        protected void FireOnNetworkParametersChangeProcessStarted()
        {
            if (this.OnNetworkParametersChangeProcessStarted != null)
            {
                this.OnNetworkParametersChangeProcessStarted(this, EventArgs.Empty);
            }
        }
        protected void FireOnNetworkParametersChangeProcessStopped(NetworkParametersChangeProcessStoppedEventArgs e)
        {
            if (this.OnNetworkParametersChangeProcessStopped != null)
            {
                this.OnNetworkParametersChangeProcessStopped(this, e);
            }
        }
        protected void FireOnNetworkParametersChangeProcessStatusChanged(NetworkParametersChangeProcessStatusChangedEventArgs e)
        {
            if (this.OnNetworkParametersChangeProcessStatusChanged != null)
            {
                this.OnNetworkParametersChangeProcessStatusChanged(this, e);
            }
        }
        protected void FireOnNetworkParametersChangeError(NetworkParametersChangeProcessErrorEventArgs e)
        {
            if (this.OnNetworkParametersChangeProcessError != null)
            {
                this.OnNetworkParametersChangeProcessError(this, e);
            }
        }

        // IDisposable

        /// <summary>
        /// Dispose all the resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// dispose all the resources
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // WaitForCancel throws when the process was never started or has already
                    // stopped. That exception is ignored, so disposal goes on to free the token
                    // source, the task and the lock.
                    try
                    {
                        this.WaitForCancel();
                    }
                    catch (Exception) { }
                    try
                    {
                        if (this.processTask != null && Task.CurrentId != this.processTask.Id)
                        {
                            this.processTask.Wait();
                        }
                    }
                    catch (Exception) { }
                    if (this.cancellationTokenSource != null)
                    {
                        this.cancellationTokenSource.Dispose();
                    }
                    if (this.processTask != null && this.processTask.IsCompleted)
                    {
                        this.processTask.Dispose();
                    }
                    if (this.statusLock != null)
                    {
                        this.statusLock.Dispose();
                    }
                }
                // The fields are nulled and the flag is set even when disposing is false, so later
                // calls through EnsureNotDisposed throw ObjectDisposedException.
                this.cancellationTokenSource = null;
                this.processTask = null;
                this.statusLock = null;
                this.disposed = true;
            }
        }
    }
}
