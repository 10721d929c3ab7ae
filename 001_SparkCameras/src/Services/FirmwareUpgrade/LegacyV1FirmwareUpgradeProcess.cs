/*
 * Runs a firmware upgrade on a legacy v1 device as one background task, moving it through a fixed
 * sequence of steps. The sequence is: read the current firmware version and network parameters,
 * upload the firmware file, poll upload progress until it reaches 100, optionally reset the
 * configuration, wait for the reboot, then read the version and network parameters again. The task
 * reports its outcome through the base class's SetProcess* methods (started, cancelled, timed out,
 * failed, completed) and fills the shared oldFirmwareInfo, newFirmwareInfo and network parameter
 * fields. The cancellation token is checked between steps, so a cancel during a blocking SDK call
 * takes effect only after that call returns. Success is decided by comparing the firmware reported
 * by the upload with the firmware read after the reboot.
 */
using System;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Spark.Sdk.Cameras;
using Spark.Sdk.Cameras.Legacy;
using Spark.Sdk.Cameras.Sys.Info;
using Spark.Sdk.Cameras.Sys.Maintenance;
using Spark.Sdk.Cameras.Sys.Network;
using log4net;
using Version = Spark.Sdk.Cameras.Sys.Info.Version;


namespace Spark.Cameras.Services.FirmwareUpgrade
{
    /// <summary>
    /// Runs and monitors a firmware upgrade process on a legacy v1 device.
    /// </summary>
    public class LegacyV1FirmwareUpgradeProcess : AbstractFirmwareUpgradeProcess
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LegacyV1FirmwareUpgradeProcess));
        /// <summary>
        /// Fixed pause after the progress loop ends and any reset is done, before reboot polling
        /// starts. It can be cut short by cancellation, and it counts against MonitorTimeout
        /// because that timeout is measured from the start of monitoring.
        /// </summary>
        private static readonly TimeSpan REBOOT_TIME = TimeSpan.FromSeconds(10);


        /// <summary>
        /// The same object as the base sdk, held with its concrete type. The progress,
        /// reset-to-default and reboot-status calls exist only on this type.
        /// </summary>
        private LegacyV1Sdk legacyV1Sdk;


        /// <summary>
        /// Create a new LegacyV1FirmwareUpgradeProcess object.
        /// </summary>
        /// <param name="deviceMacAddress">MAC address of the device to upgrade.</param>
        /// <param name="sdk">SDK of the device to upgrade.</param>
        public LegacyV1FirmwareUpgradeProcess(PhysicalAddress deviceMacAddress, IAtomicSdk sdk) : base(deviceMacAddress, sdk)
        {
            // The cast replaces an explicit type check: any sdk that is not a LegacyV1Sdk,
            // including null, leaves the field null. It is then rejected here rather than failing
            // later inside the background task.
            legacyV1Sdk = sdk as LegacyV1Sdk;
            if (legacyV1Sdk == null)
            {
                string msg = string.Format("The sdk parameter is not of type {0}", typeof(LegacyV1Sdk));
                log.Error(msg);
                throw new ArgumentException(msg, "sdk");
            }
        }

        /// <summary>
        /// Start firmware upgrade process.
        /// </summary>
        /// <param name="firmwareUpgradeFilename">Full path and filename of the firmware file to upload.</param>
        /// <param name="settings">Firmware upgrade process settings.</param>
        public void Start(string firmwareUpgradeFilename, LegacyV1FirmwareUpgradeSettings settings)
        {
            // Typed convenience overload; the checks and the task itself live in the generic
            // override below.
            Start<LegacyV1FirmwareUpgradeSettings>(firmwareUpgradeFilename, settings);
        }

        /// <summary>
        /// Start firmware upgrade process.
        /// </summary>
        /// <param name="firmwareUpgradeFilename">Full path and filename of the firmware file to upload.</param>
        /// <param name="settings">Firmware upgrade process settings.</param>
        public override void Start<T>(string firmwareUpgradeFilename, T settings)
        {
            // All argument and state checks run on the caller's thread and throw before any task
            // is created. A rejected call therefore leaves the status unchanged and produces no
            // events.
            EnsureNotDisposed();

            if (string.IsNullOrWhiteSpace(firmwareUpgradeFilename))
            {
                string msg = string.Format("Cannot start internal firmware upgrade process task (DeviceMacAddress = {0}) because the firmware upgrade filename is null or empty.", DeviceMacAddress);
                log.Error(msg);
                throw new ArgumentException(msg, "firmwareUpgradeFilename");
            }

            // The generic parameter accepts any settings type, but the reset-to-default step needs
            // the legacy v1 fields. Any other type, or null, is rejected here.
            LegacyV1FirmwareUpgradeSettings legacyV1Settings = settings as LegacyV1FirmwareUpgradeSettings;
            if (legacyV1Settings == null)
            {
                string msg = string.Format("Cannot start internal firmware upgrade process task (DeviceMacAddress = {0}) because the settings object is not of type {1}.", DeviceMacAddress, typeof(LegacyV1FirmwareUpgradeSettings).FullName);
                log.Error(msg);
                throw new ArgumentException(msg, "settings");
            }

            // Only a process still in the Scheduled status may start, so a second Start call on
            // the same object throws InvalidOperationException.
            if (!IsScheduled)
            {
                string msg = string.Format("Cannot start internal firmware upgrade process task (DeviceMacAddress = {0}) because the status is not Scheduled but is {1}.", DeviceMacAddress, Status);
                log.Error(msg);
                throw new InvalidOperationException(msg);
            }

            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Starting FW upgrade process.", DeviceMacAddress);
            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - FW Upgrade Filename: {1}.", DeviceMacAddress, firmwareUpgradeFilename);
            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Upgrade settings: {1}.", DeviceMacAddress, legacyV1Settings.ToString());
            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - MonitorInterval: {1} seconds - MonitorTimeout: {2} seconds.",
                DeviceMacAddress, MonitorInterval.TotalSeconds, MonitorTimeout.TotalSeconds);

            // The token is captured before the task starts, and every cancellation check inside
            // the task reads this copy.
            var ct = cancellationTokenSource.Token;
            // CancellationToken.None keeps the task from being cancelled before it runs. This
            // means a cancel requested early is still reported by the body through
            // SetProcessCancelled, not by a cancelled Task.
            processTask = Task.Factory.StartNew(() =>
            {
                if (ct.IsCancellationRequested)
                {
                    SetProcessCancelled();
                    return;
                }

                SetProcessStarted();

                if (ct.IsCancellationRequested)
                {
                    SetProcessCancelled();
                    return;
                }

                #region Get current device info (firmwware version + network parameters)

                log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - getting FW version before the upgrade...", DeviceMacAddress);
                // A false result from ExecuteSdkOperation ends the task at once. The error code
                // passed as the second argument tells the failed steps apart.
                if (!ExecuteSdkOperation((error) =>
                {
                    Version version = sdk.GetVersionInfo();
                    oldFirmwareInfo.FirmwareVersion = version.Firmware;
                    oldFirmwareInfo.FirmwareDate = version.Date;
                    log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - FW version before the upgrade: {1}",
                        DeviceMacAddress, oldFirmwareInfo);
                }, FirmwareUpgradeError.UnableToObtainCurrentFirmwareVersion))
                {
                    return;
                }

                if (ct.IsCancellationRequested)
                {
                    SetProcessCancelled();
                    return;
                }

                log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - getting network parameters before the upgrade...", DeviceMacAddress);
                if (!ExecuteSdkOperation((error) =>
                {
                    oldNetworkParameters = sdk.GetNetwork();
                    // The old parameters serve as the after-upgrade value too. If ResetNetwork is
                    // false, they are never read again after the reboot.
                    newNetworkParameters = oldNetworkParameters;
                    log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Network parameters before the upgrade: {1}",
                        DeviceMacAddress, oldNetworkParameters);
                }, FirmwareUpgradeError.UnableToObtainNetworkParameters))
                {
                    return;
                }

                #endregion

                if (ct.IsCancellationRequested)
                {
                    SetProcessCancelled();
                    return;
                }

                #region Upgrade firmware

                log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - uploading FW upgrade file {1}...", DeviceMacAddress, firmwareUpgradeFilename);
                // Filled from the upload result and compared with the version read after the
                // reboot; that comparison is the success test.
                FirmwareInfo expectedFirmwareInfo = new FirmwareInfo();
                if (!ExecuteSdkOperation((error) =>
                {
                    // The original generic settings object is handed to the SDK, not the cast
                    // legacyV1Settings, though both are the same instance.
                    FirmwareUpload result = sdk.DoFirmwareUpgrade(firmwareUpgradeFilename, settings);
                    expectedFirmwareInfo.FirmwareVersion = result.Version.Firmware;
                    expectedFirmwareInfo.FirmwareDate = result.Version.Date;
                    log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - FW upgrade file {1} successfully loaded. Uploaded firmware version: {2}",
                        DeviceMacAddress, firmwareUpgradeFilename, expectedFirmwareInfo);
                }, FirmwareUpgradeError.UpgradeFileUploadFailed))
                {
                    return;
                }

                if (ct.IsCancellationRequested)
                {
                    SetProcessCancelled();
                    return;
                }

                // One start time bounds the progress loop, the reset, the reboot pause and the
                // reboot loop together. For example, with a 300-second MonitorTimeout and progress
                // reaching 100 after 200 seconds, about 90 seconds remain for reboot polling after
                // the 10-second pause.
                DateTime monitoringStartTime = DateTime.UtcNow;
                try
                {
                    log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - start monitoring FW upgrade process...", DeviceMacAddress, firmwareUpgradeFilename);

                    #region Monitor firmware upgrade progress

                    while (true)
                    {
                        // WaitOne both sleeps for MonitorInterval and reports cancellation. It
                        // returns true only when the token is signalled, which ends the task as
                        // cancelled.
                        if (ct.WaitHandle.WaitOne(MonitorInterval))
                        {
                            SetProcessCancelled();
                            return;
                        }

                        // The timeout is checked only after each sleep. The process can therefore
                        // run up to one MonitorInterval, plus the duration of one SDK call, past
                        // MonitorTimeout before being reported as timed out.
                        if (DateTime.UtcNow - monitoringStartTime >= MonitorTimeout)
                        {
                            SetProcessTimedOut();
                            return;
                        }

                        try
                        {
                            FirmwareUpgradeProgress result = legacyV1Sdk.GetFirmwareUpgradeProgress();
                            // Each polled value is forwarded to the base class before the
                            // completion test, so listeners also receive the final 100 reading.
                            UpdateProgress(result);

                            // Only a value of exactly 100 leaves the loop; any other value keeps
                            // polling until cancellation or timeout.
                            if (result.Percentage == 100)
                            {
                                break;
                            }
                        }
                        catch (Exception e)
                        {
                            SetProcessFailed(FirmwareUpgradeError.UpgradeMonitoringFailed, "Error while monitoring device firmware upgrade progress.", e);
                            return;
                        }
                    }

                    #endregion


                    #region Reset default

                    // Runs only after progress reached 100 and before the reboot wait. A failure
                    // here ends the task with UpgradeResetToDefaultFailed, and no version check
                    // takes place.
                    if (legacyV1Settings.ResetToDefault)
                    {
                        log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Resetting configuration to default. Settings: {1}.", DeviceMacAddress, legacyV1Settings);
                        try
                        {
                            legacyV1Sdk.ResetDefaultAfterFirmwareUpgrade(legacyV1Settings);
                            // The condition reads ResetNetwork from the generic settings and the
                            // port from the parameters read before the upgrade. After this
                            // assignment, the later calls on sdk in this task use port 80 instead
                            // of the old port.
                            if (settings.ResetNetwork && oldNetworkParameters.Primary.HttpPort != 80)
                            {
                                log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Resetting Http port to 80.", DeviceMacAddress);
                                sdk.Port = 80;
                            }
                        }
                        catch (Exception e)
                        {
                            SetProcessFailed(FirmwareUpgradeError.UpgradeResetToDefaultFailed, "Error while resetting device configuration to default.", e);
                            return;
                        }
                    }

                    #endregion

                    #region Wait for reboot

                    log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Device is now rebooting. Wait {1} seconds before monitoring the reboot status...", DeviceMacAddress, REBOOT_TIME.TotalSeconds);
                    // A cancel during the pause ends the task immediately, without waiting out the
                    // full REBOOT_TIME.
                    if (ct.WaitHandle.WaitOne(REBOOT_TIME))
                    {
                        SetProcessCancelled();
                        return;
                    }
                    while (true)
                    {
                        if (ct.WaitHandle.WaitOne(MonitorInterval))
                        {
                            SetProcessCancelled();
                            return;
                        }

                        // Same start time as the progress loop, so time already spent uploading
                        // progress and rebooting reduces what is left here.
                        if (DateTime.UtcNow - monitoringStartTime >= MonitorTimeout)
                        {
                            SetProcessTimedOut();
                            return;
                        }

                        try
                        {
                            RebootStatus result = legacyV1Sdk.GetRebootStatus();
                            log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Reboot status is {1}.", DeviceMacAddress, result);
                            // Any reboot status other than Completed keeps polling; only an
                            // exception from the call ends the loop with a failure.
                            if (result == RebootStatus.Completed)
                            {
                                break;
                            }
                        }
                        catch (Exception e)
                        {
                            SetProcessFailed(FirmwareUpgradeError.UpgradeMonitoringFailed, "Error while monitoring device reboot status.", e);
                            return;
                        }
                    }

                    #endregion
                }
                catch (Exception e)
                {
                    // Catches any exception that escapes the inner handlers of the monitoring,
                    // reset and reboot steps. The outcome of the upgrade is then unknown, so the
                    // error code is Unknown.
                    string msg = string.Format("Upgrade monitoring failed (DeviceMacAddress {0}): we cannot derminate if the upgrade procedure succeded or not.", DeviceMacAddress);
                    SetProcessFailed(FirmwareUpgradeError.Unknown, msg, e);
                    return;
                }

                #endregion

                if (ct.IsCancellationRequested)
                {
                    SetProcessCancelled();
                    return;
                }

                #region Get current device info (firmware version + network parameters)

                // Fills the shared newFirmwareInfo that the success test below reads; on failure
                // the task ends before that test.
                log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - getting new firmware version...", DeviceMacAddress);
                if (!ExecuteSdkOperation((error) =>
                {
                    Version version = sdk.GetVersionInfo();
                    newFirmwareInfo.FirmwareVersion = version.Firmware;
                    newFirmwareInfo.FirmwareDate = version.Date;
                    log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - FW version after the upgrade: {1}",
                        DeviceMacAddress, newFirmwareInfo);
                }, FirmwareUpgradeError.UnableToObtainCurrentFirmwareVersion))
                {
                    return;
                }

                if (ct.IsCancellationRequested)
                {
                    SetProcessCancelled();
                    return;
                }

                // Network parameters are read again only when ResetNetwork is set; otherwise
                // newNetworkParameters keeps the before-upgrade value copied earlier.
                if (legacyV1Settings.ResetNetwork)
                {
                    if (!ExecuteSdkOperation((error) =>
                    {
                        newNetworkParameters = sdk.GetNetwork();
                        log.InfoFormat("Firmware upgrade process (DeviceMacAddress = {0}) - Network parameters after the upgrade: {1}",
                            DeviceMacAddress, newNetworkParameters);
                    }, FirmwareUpgradeError.UnableToObtainNetworkParameters))
                    {
                        return;
                    }
                }

                #endregion

                if (ct.IsCancellationRequested)
                {
                    SetProcessCancelled();
                    return;
                }

                // test if the device has been upgraded successfully
                if (expectedFirmwareInfo != newFirmwareInfo)
                {
                    // Reached when the version read after the reboot differs from the one the
                    // upload reported. A new exception is created so the failure event always
                    // carries an exception object.
                    string msg = string.Format("Upgrade failed (DeviceMacAddress {0}): the firmware was not upgraded on the device. Expected firmware: {1} - Current device firmware: {2}",
                        DeviceMacAddress, expectedFirmwareInfo, newFirmwareInfo);
                    Exception exception = new Exception(msg);
                    SetProcessFailed(FirmwareUpgradeError.UpgradeFailed, msg, exception);
                    return;
                }

                // ok, firmware upgrade process succeded
                if (ct.IsCancellationRequested)
                {
                    SetProcessCancelled();
                    return;
                }
                // Reached only after every step succeeded, the firmware check passed and no
                // cancellation was seen at the last check.
                SetProcessCompleted();

            }, CancellationToken.None);
        }
    }
}
