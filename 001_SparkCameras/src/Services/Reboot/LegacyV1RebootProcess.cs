using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using log4net;
using Spark.Sdk.Cameras;
using Spark.Sdk.Cameras.Legacy;
using Spark.Sdk.Cameras.Sys.Maintenance;

namespace Spark.Cameras.Services.Reboot
{
    /// <summary>
    /// Reboots one LegacyV1 camera: sends the restart command, leaves the device DeviceApplyParametersTime
    /// to go down, then polls it every MonitorInterval until it reports the reboot completed or MonitorTimeout passes.
    /// </summary>
    public class LegacyV1RebootProcess : AbstractRebootProcess
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LegacyV1RebootProcess));

        private LegacyV1Sdk legacyV1Sdk;

        public LegacyV1RebootProcess(PhysicalAddress deviceMacAddress, IAtomicSdk sdk)
            : base(deviceMacAddress, sdk)
        {
            this.legacyV1Sdk = sdk as LegacyV1Sdk;
            if (this.legacyV1Sdk == null)
            {
                string msg = string.Format("The sdk parameter is not of type {0}", typeof(LegacyV1Sdk));
                log.Error(msg);
                throw new ArgumentException(msg, "sdk");
            }
        }

        public override void Start()
        {
            EnsureNotDisposed();

            if (!IsScheduled)
            {
                string msg = string.Format("Cannot start reboot process task (DeviceMacAddress = {0}) because the status is not Scheduled but is {1}.", DeviceMacAddress, Status);
                log.Error(msg);
                throw new InvalidOperationException(msg);
            }

            log.InfoFormat("Reboot process (DeviceMacAddress = {0}) - MonitorInterval: {1} seconds - MonitorTimeout: {2} seconds.", DeviceMacAddress, MonitorInterval.TotalSeconds, MonitorTimeout.TotalSeconds);

            var ct = cancellationTokenSource.Token;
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

                log.InfoFormat("Reboot process (DeviceMacAddress = {0}) - sending the reboot command...", DeviceMacAddress);
                if (!ExecuteSdkOperation(() => sdk.DoReboot()))
                {
                    return;
                }

                DateTime monitoringStartTime = DateTime.UtcNow;
                if (ct.WaitHandle.WaitOne(DeviceApplyParametersTime))
                {
                    SetProcessCancelled();
                    return;
                }

                try
                {
                    while (true)
                    {
                        if (ct.WaitHandle.WaitOne(MonitorInterval))
                        {
                            SetProcessCancelled();
                            return;
                        }

                        if (DateTime.UtcNow - monitoringStartTime >= MonitorTimeout)
                        {
                            SetProcessTimedOut();
                            return;
                        }

                        RebootStatus result = legacyV1Sdk.GetRebootStatus();
                        log.InfoFormat("Reboot process (DeviceMacAddress = {0}) - Reboot status is {1}.", DeviceMacAddress, result);
                        if (result == RebootStatus.Completed)
                        {
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    string msg = string.Format("Reboot monitoring failed (DeviceMacAddress {0}): we cannot determinate if the device restarted or not.", DeviceMacAddress);
                    SetProcessFailed(msg, e);
                    return;
                }

                if (ct.IsCancellationRequested)
                {
                    SetProcessCancelled();
                    return;
                }

                SetProcessCompleted();
            }, System.Threading.CancellationToken.None);
        }
    }
}
