/*
 * Runs a firmware upgrade on an Atomic SDK device as a background task. It first records the
 * current firmware version and network settings, then uploads the firmware file. Next it estimates
 * progress from elapsed time up to 90 percent and polls until the device answers again. Afterwards
 * it reads the new firmware and network settings, and fails if the version differs from the one
 * the upload reported. Status changes go through base-class setters, and cancellation is checked
 * before every step.
 */
namespace Spark.Cameras.Services.FirmwareUpgrade
{
    using System;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using Spark.Sdk.Cameras.Atomic;
    using Spark.Sdk.Cameras.Sys.Maintenance;
    using Spark.Sdk.Cameras.Sys.Network;

    using log4net;

    public class AtomicFirmwareUpgradeProcess : AbstractFirmwareUpgradeProcess
    {
        #region Fields
        private static readonly ILog log = LogManager.GetLogger(typeof(AtomicFirmwareUpgradeProcess));
        /// <summary>
        /// The assumed upgrade duration, 270 seconds, drives both the monitor timeout and the
        /// progress scale.
        /// </summary>
        private static readonly TimeSpan UPGRADE_TIME = TimeSpan.FromMinutes(4.5);
        /// <summary>
        /// Holds the typed view of the sdk argument; the constructor throws ArgumentException for
        /// any sdk that is not an AtomicSdk, including null.
        /// </summary>
        private AtomicSdk atomicSdk;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// The base constructor runs before the type check below, so it receives the sdk even when
        /// this constructor then throws.
        /// </summary>
        public AtomicFirmwareUpgradeProcess(PhysicalAddress deviceMacAddress, Spark.Sdk.Cameras.IAtomicSdk sdk)
            : base(deviceMacAddress, sdk)
        {
            this.atomicSdk = sdk as AtomicSdk;
            string msg;

            if (this.atomicSdk == null)
            {
                msg = string.Format("The sdk parameter is not of type {0}", typeof(AtomicSdk));

                log.Error(msg);

                throw new ArgumentException(msg, "sdk");
            }

            // The timeout is the upgrade time plus three minutes: 270 s + 180 s = 450 s, measured
            // from the end of the upload.
            this.MonitorTimeout = AtomicFirmwareUpgradeProcess.UPGRADE_TIME + TimeSpan.FromMinutes(3);
            // The interval is 270 / 90 = 3 seconds, so the time-based percentage grows by about
            // one point per poll.
            this.MonitorInterval = TimeSpan.FromSeconds(AtomicFirmwareUpgradeProcess.UPGRADE_TIME.TotalSeconds / 90);
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// A non-generic convenience method that forwards to Start&lt;T&gt; with the Atomic
        /// settings type.
        /// </summary>
        public void Start(
                string firmwareUpgradeFilename,
                AtomicFirmwareUpgradeSettings settings)
        {
            this.Start<AtomicFirmwareUpgradeSettings>(firmwareUpgradeFilename, settings);
        }

        /// <inheritdoc/>
        public override void Start<T>(string firmwareUpgradeFilename, T settings)
        {
            // Validation runs on the caller's thread, so a bad filename, wrong settings type or
            // wrong status throws before any task is started.
            this.EnsureNotDisposed();

            if (string.IsNullOrWhiteSpace(firmwareUpgradeFilename))
            {
                var msg = string.Format("Cannot start internal firmware upgrade process task (DeviceMacAddress = {0}) because the firmware upgrade filename is null or empty.", this.DeviceMacAddress);

                log.Error(msg);

                throw new ArgumentException(msg, "firmwareUpgradeFilename");
            }

            // Only AtomicFirmwareUpgradeSettings or a type derived from it passes this check; null
            // settings also fail here.
            if ((settings as AtomicFirmwareUpgradeSettings) == null)
            {
                var msg = string.Format("Cannot start internal firmware upgrade process task (DeviceMacAddress = {0}) because the settings object is not of type {1}.", this.DeviceMacAddress, typeof(AtomicFirmwareUpgradeSettings).FullName);

                log.Error(msg);

                throw new ArgumentException(msg, "settings");
            }

            // Starting is allowed only while IsScheduled holds; otherwise
            // InvalidOperationException reports the current Status.
            if (!this.IsScheduled)
            {
                var msg = string.Format("Cannot start internal firmware upgrade process task (DeviceMacAddress = {0}) because the status is not Scheduled but is {1}.", this.DeviceMacAddress, this.Status);

                log.Error(msg);

                throw new InvalidOperationException(msg);
            }

            var atomicSettings = settings as AtomicFirmwareUpgradeSettings;

            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Starting FW upgrade process.", this.DeviceMacAddress);
            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - FW Upgrade Filename: {1}.", this.DeviceMacAddress, firmwareUpgradeFilename);
            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Upgrade settings: {1}.", this.DeviceMacAddress, atomicSettings.ToString());
            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - MonitorInterval: {1} seconds - MonitorTimeout: {2} seconds.", this.DeviceMacAddress, this.MonitorInterval.TotalSeconds, this.MonitorTimeout.TotalSeconds);

            // The token is captured here, but the task below is started with
            // CancellationToken.None. Cancellation therefore never prevents the task from running;
            // it is seen only through the explicit checks and waits inside it.
            var ct = this.cancellationTokenSource.Token;

            // The started task is stored in processTask, and Start returns without waiting for it.
            this.processTask = Task.Factory.StartNew(() =>
            {
                // Cancellation is checked both before and after the process is marked started, so
                // a cancel that arrives at either point ends as cancelled.
                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                this.SetProcessStarted();

                //////////////////////////////////////////////////////////////////////////////////////

                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - getting FW version before the upgrade...", this.DeviceMacAddress);

                // A false result from ExecuteSdkOperation ends the task at once; each call passes
                // the FirmwareUpgradeError matching its step.
                if (!this.ExecuteSdkOperation(
                    (error) =>
                    {
                        var v = this.sdk.GetVersionInfo();

                        this.oldFirmwareInfo.FirmwareVersion = v.Firmware;
                        this.oldFirmwareInfo.FirmwareDate = v.Date;

                        log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - FW version before the upgrade: {1}", this.DeviceMacAddress, this.oldFirmwareInfo);
                    },
                    FirmwareUpgradeError.UnableToObtainCurrentFirmwareVersion))
                {
                    return;
                }

                //////////////////////////////////////////////////////////////////////////////////////

                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - getting network parameters before the upgrade...", this.DeviceMacAddress);

                if (!this.ExecuteSdkOperation(
                    (error) =>
                    {
                        this.oldNetworkParameters = this.sdk.GetNetwork();
                        // newNetworkParameters starts as the old values, so it is set even if the
                        // task ends before the post-upgrade read replaces it.
                        this.newNetworkParameters = this.oldNetworkParameters;

                        log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Network parameters before the upgrade: {1}", this.DeviceMacAddress, this.oldNetworkParameters);
                    },
                    FirmwareUpgradeError.UnableToObtainNetworkParameters))
                {
                    return;
                }

                //////////////////////////////////////////////////////////////////////////////////////

                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - uploading FW upgrade file {1}...", this.DeviceMacAddress, firmwareUpgradeFilename);

                // Filled inside the upload lambda from the version the device reports for the
                // uploaded file, and compared at the end with the version read after the upgrade.
                FirmwareInfo expectedFirmwareInfo = new FirmwareInfo();

                if (!this.ExecuteSdkOperation(
                    (error) =>
                    {
                        // Passes the generic settings rather than atomicSettings; both variables
                        // refer to the same object.
                        FirmwareUpload fileUploaded = this.sdk.DoFirmwareUpgrade(firmwareUpgradeFilename, settings);
                        expectedFirmwareInfo.FirmwareVersion = fileUploaded.Version.Firmware;
                        expectedFirmwareInfo.FirmwareDate = fileUploaded.Version.Date;

                        log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - FW upgrade file {1} successfully loaded. Uploaded firmware version: {2}", this.DeviceMacAddress, firmwareUpgradeFilename, expectedFirmwareInfo);
                    },
                    FirmwareUpgradeError.UpgradeFileUploadFailed))
                {
                    return;
                }

                //////////////////////////////////////////////////////////////////////////////////////

                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                // Both monitoring loops measure elapsed time from this single start, so the 450 s
                // timeout covers the whole wait rather than each loop separately.
                var startTime = DateTime.UtcNow;

                try
                {
                    log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - start monitoring FW upgrade process...", this.DeviceMacAddress, firmwareUpgradeFilename);

                    //////////////////////////////////////////////////////////////////////////////////
                    //// ottengo aggiornamenti fino al 90 percento
                    //////////////////////////////////////////////////////////////////////////////////

                    FirmwareUpgradeProgress progress;

                    // Progress is estimated from elapsed time only, not read from the device. For
                    // example, after 135 s the estimate is 135 / 270 * 90 = 45 percent.
                    do
                    {
                        // WaitOne returns true if cancellation is signalled during the interval,
                        // so the wait also serves as the cancel check.
                        if (ct.WaitHandle.WaitOne(this.MonitorInterval))
                        {
                            this.SetProcessCancelled();
                            return;
                        }

                        if (DateTime.UtcNow - startTime >= this.MonitorTimeout)
                        {
                            this.SetProcessTimedOut();
                            return;
                        }

                        var currentTime = DateTime.UtcNow - startTime;

                        // The byte cast truncates. At 270 s the value reaches 90 and the loop
                        // ends. The cast would wrap only past 765 s, and the 450 s timeout set in
                        // the constructor is reached first.
                        progress = new FirmwareUpgradeProgress
                        {
                            CurrentOperation = "Upgrade running...",
                            Percentage = (byte)(currentTime.TotalSeconds / UPGRADE_TIME.TotalSeconds * 90)
                        };

                        this.UpdateProgress(progress);
                    }
                    while (progress.Percentage < 90);

                    // When ResetNetwork is set and the primary HTTP port before the upgrade was
                    // not 80, the sdk port is switched to 80 for the polls that follow.
                    if (atomicSettings.ResetNetwork && this.oldNetworkParameters.Primary.HttpPort != 80)
                    {
                        log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Resetting Http port to 80.", this.DeviceMacAddress);

                        this.sdk.Port = 80;
                    }

                    // Waits until the device answers again.
                    while (true)
                    {
                        if (ct.WaitHandle.WaitOne(this.MonitorInterval))
                        {
                            this.SetProcessCancelled();
                            return;
                        }

                        if (DateTime.UtcNow - startTime >= this.MonitorTimeout)
                        {
                            this.SetProcessTimedOut();
                            return;
                        }

                        try
                        {
                            // GetTime serves only as a reachability probe: its result is ignored,
                            // and the first successful reply ends the loop.
                            this.sdk.GetTime();
                            break;
                        }
                        catch (WebException webException)
                        {
                            // Timeout, connect failure and connection-closed errors, like any
                            // SocketException, count as not yet reachable and the loop retries.
                            // Any other web error fails the process with UpgradeMonitoringFailed.
                            if (webException.Status != WebExceptionStatus.Timeout
                                && webException.Status != WebExceptionStatus.ConnectFailure
                                && webException.Status != WebExceptionStatus.ConnectionClosed)
                            {
                                this.SetProcessFailed(FirmwareUpgradeError.UpgradeMonitoringFailed, "Error while monitoring device upgrade status.", webException);
                                return;
                            }
                        }
                        catch (SocketException)
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception during monitoring, including one from UpdateProgress or
                    // the port change, leaves the outcome unknown and fails the process with
                    // FirmwareUpgradeError.Unknown.
                    var errorMessage = string.Format("Upgrade monitoring failed (DeviceMacAddress {0}): we cannot derminate if the upgrade procedure succeded or not.", this.DeviceMacAddress);

                    this.SetProcessFailed(FirmwareUpgradeError.Unknown, errorMessage, ex);
                    return;
                }

                //////////////////////////////////////////////////////////////////////////////////////

                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                //////////////////////////////////////////////////////////////////////////////////////

                log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - getting new firmware version...", this.DeviceMacAddress);

                // Read only after the device answers again, so the comparison below uses the
                // firmware that is actually running.
                if (!this.ExecuteSdkOperation(
                    (error) =>
                    {
                        var v = this.sdk.GetVersionInfo();

                        this.newFirmwareInfo.FirmwareVersion = v.Firmware;
                        this.newFirmwareInfo.FirmwareDate = v.Date;

                        log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - FW version after the upgrade: {1}", this.DeviceMacAddress, this.newFirmwareInfo);
                    },
                    FirmwareUpgradeError.UnableToObtainCurrentFirmwareVersion))
                {
                    return;
                }

                //////////////////////////////////////////////////////////////////////////////////////

                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - getting network parameters after the upgrade...", this.DeviceMacAddress);

                if (!this.ExecuteSdkOperation(
                    (error) =>
                    {
                        this.newNetworkParameters = this.sdk.GetNetwork();

                        log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Network parameters after the upgrade: {1}", this.DeviceMacAddress, this.newNetworkParameters);
                    },
                    FirmwareUpgradeError.UnableToObtainNetworkParameters))
                {
                    return;
                }

                //////////////////////////////////////////////////////////////////////////////////////

                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                // A mismatch between the uploaded and the running firmware fails the process with
                // UpgradeFailed, even though every SDK call succeeded.
                if (expectedFirmwareInfo != this.newFirmwareInfo)
                {
                    var errorMessage = string.Format("Upgrade failed (DeviceMacAddress {0}): the firmware was not upgraded on the device. Expected firmware: {1} - Current device firmware: {2}", this.DeviceMacAddress, expectedFirmwareInfo, this.newFirmwareInfo);
                    var exception = new Exception(errorMessage);

                    this.SetProcessFailed(FirmwareUpgradeError.UpgradeFailed, errorMessage, exception);
                    return;
                }

                //////////////////////////////////////////////////////////////////////////////////////

                if (ct.IsCancellationRequested)
                {
                    this.SetProcessCancelled();
                    return;
                }

                // Completion is reported only after every step and the firmware match have passed;
                // the network parameters are collected but never compared.
                this.SetProcessCompleted();

                //////////////////////////////////////////////////////////////////////////////////////
            }, CancellationToken.None);
        }
        #endregion Methods
    }
}
