using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using log4net;
using Spark.Sdk.Cameras;
using Spark.Sdk.Cameras.Atomic;

namespace Spark.Cameras.Services.Reboot
{
    /// <summary>
    /// Reboots one Atomic camera: sends the restart command, leaves the device DeviceApplyParametersTime
    /// to go down, then polls it every MonitorInterval until it answers again or MonitorTimeout passes.
    /// </summary>
    public class AtomicRebootProcess : AbstractRebootProcess
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AtomicRebootProcess));

        private AtomicSdk atomicSdk;

        public AtomicRebootProcess(PhysicalAddress deviceMacAddress, IAtomicSdk sdk)
            : base(deviceMacAddress, sdk)
        {
            this.atomicSdk = sdk as AtomicSdk;
            if (this.atomicSdk == null)
            {
                string msg = string.Format("The sdk parameter is not of type {0}", typeof(AtomicSdk));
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

                        // Waits until the device answers again.
                        try
                        {
                            sdk.GetTime();
                            break;
                        }
                        catch (WebException webException)
                        {
                            if (webException.Status != WebExceptionStatus.Timeout
                                && webException.Status != WebExceptionStatus.ConnectFailure
                                && webException.Status != WebExceptionStatus.ConnectionClosed)
                            {
                                throw;
                            }
                        }
                        catch (SocketException)
                        {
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
