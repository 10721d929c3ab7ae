using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using CameraStandIn;
using Spark.Cameras.Services.FirmwareUpgrade;
using Spark.Cameras.Services.NetworkParametersChangeMonitor;
using Spark.Cameras.Services.Reboot;
using Spark.Sdk.Cameras.Atomic;
using Spark.Sdk.Cameras.Legacy;
using Spark.Tests.SdkCameras;
using Xunit;

namespace Spark.Tests.Cameras
{
    // The camera services' processes run to their end against the camera stand-in, with the processes' own default timings.
    public class CameraServicesTests
    {
        private static readonly PhysicalAddress Mac = PhysicalAddress.Parse("00-11-22-33-44-55");
        private static readonly TimeSpan Limit = TimeSpan.FromSeconds(90);

        [Fact]
        public void Firmware_upgrade_process_goes_from_start_to_completed_with_progress_and_status_events()
        {
            using (var camera = new CameraServer(new CameraState { FirmwareVersion = "4.0.0" }))
            {
                var monitor = new FirmwareUpgradeProcessMonitor();
                var process = new FirmwareUpgradeProcessFactory(monitor).Create(Mac, new LegacyV1Sdk(camera.Host, camera.Port));
                var statuses = new List<FirmwareUpgradeStatus>();
                var percentages = new List<int>();
                FirmwareUpgradeProcessStoppedEventArgs stopped = null;
                var done = new ManualResetEventSlim();
                process.OnFirmwareUpgradeProcessStatusChanged += (s, e) => { lock (statuses) statuses.Add(e.NewStatus); };
                process.OnFirmwareUpgradeProcessProgress += (s, e) => percentages.Add(e.Progress.Percentage);
                process.OnFirmwareUpgradeProcessStopped += (s, e) => { stopped = e; done.Set(); };

                process.Start(CameraFiles.Temp(CameraFiles.LegacyFirmware("4.1.0", "SR-S2-1")), new LegacyV1FirmwareUpgradeSettings { ResetNetwork = true });

                Assert.True(done.Wait(Limit));
                Assert.Equal(FirmwareUpgradeStatus.Completed, stopped.Status);
                Assert.True(process.IsCompleted);
                Assert.Equal(new List<FirmwareUpgradeStatus> { FirmwareUpgradeStatus.Running, FirmwareUpgradeStatus.Completed }, statuses);
                Assert.Equal(new List<int> { 75, 99, 100 }, percentages);
                Assert.Equal("4.0.0", stopped.OldFirmwareInfo.FirmwareVersion);
                Assert.Equal("4.1.0", stopped.NewFirmwareInfo.FirmwareVersion);
                Assert.False(stopped.NetworkParametersChanged);
                Assert.Contains(process, monitor.FirmwareUpgradeProcesses);
            }
        }

        [Fact]
        public void Firmware_upgrade_process_fails_when_the_camera_rejects_the_uploaded_file()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var monitor = new FirmwareUpgradeProcessMonitor();
                var process = new FirmwareUpgradeProcessFactory(monitor).Create(Mac, new LegacyV1Sdk(camera.Host, camera.Port));
                FirmwareUpgradeProcessErrorEventArgs error = null;
                FirmwareUpgradeProcessStoppedEventArgs stopped = null;
                var done = new ManualResetEventSlim();
                process.OnFirmwareUpgradeProcessError += (s, e) => error = e;
                process.OnFirmwareUpgradeProcessStopped += (s, e) => { stopped = e; done.Set(); };

                process.Start(CameraFiles.Temp(CameraFiles.LegacyFirmware("4.1.0", "SR-S2-1", startCode: 3)), new LegacyV1FirmwareUpgradeSettings());

                Assert.True(done.Wait(Limit));
                Assert.Equal(FirmwareUpgradeStatus.Failed, stopped.Status);
                Assert.Equal(FirmwareUpgradeError.UpgradeMonitoringFailed, error.FirmwareUpgradeProcessError);
            }
        }

        [Fact]
        public void Firmware_upgrade_factory_refuses_a_camera_whose_sdk_cannot_upgrade()
        {
            {
                var monitor = new FirmwareUpgradeProcessMonitor();
                Assert.Throws<NotSupportedException>(() => new FirmwareUpgradeProcessFactory(monitor).Create(Mac, new Spark.Sdk.Cameras.ImageFilesSequence.ImageFilesSequenceSdk()));
            }
        }

        [Fact]
        public void Network_parameters_change_process_moves_the_sdk_to_the_new_http_port_and_completes()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var monitor = new NetworkParametersChangeProcessMonitor();
                var sdk = new AtomicSdk(camera.Host, camera.Port);
                var process = new NetworkParametersChangeProcessFactory(monitor).Create(Mac, sdk);
                NetworkParametersChangeProcessStoppedEventArgs stopped = null;
                var done = new ManualResetEventSlim();
                process.OnNetworkParametersChangeProcessStopped += (s, e) => { stopped = e; done.Set(); };
                int newPort = FreePort();

                process.Start("cam-7", null, false, null, "10.0.0.77", null, "255.255.0.0", null, null, null, null, null, newPort, null, null, null, null, null, null, null);

                Assert.True(done.Wait(Limit));
                Assert.Equal(NetworkParametersChangeStatus.Completed, stopped.Status);
                Assert.Equal(newPort, sdk.Port);
                Assert.Equal("10.0.0.77", stopped.NetworkParameters.Primary.Ip);
                Assert.Equal("cam-7", stopped.NetworkParameters.Primary.Hostname);
                Assert.Contains(process, monitor.NetworkParametersChangeProcesses);
            }
        }

        [Fact]
        public void Atomic_reboot_process_completes_once_the_camera_answers_again()
        {
            using (var camera = new CameraServer(new CameraState { RebootDuration = TimeSpan.FromSeconds(3) }))
            {
                var process = new RebootProcessFactory(new RebootProcessMonitor()).Create(Mac, new AtomicSdk(camera.Host, camera.Port));

                Assert.Equal(RebootProcessStatus.Completed, RunToEnd(process));
                Assert.Equal(1, camera.State.Reboots);
                Assert.False(camera.IsRebooting);
            }
        }

        [Fact]
        public void LegacyV1_reboot_process_completes_when_the_camera_reports_the_reboot_done()
        {
            using (var camera = new CameraServer(new CameraState { RebootDuration = TimeSpan.FromSeconds(3) }))
            {
                var process = new RebootProcessFactory(new RebootProcessMonitor()).Create(Mac, new LegacyV1Sdk(camera.Host, camera.Port));

                Assert.Equal(RebootProcessStatus.Completed, RunToEnd(process));
                Assert.Equal(1, camera.State.Reboots);
            }
        }

        [Fact]
        public void Reboot_process_cancelled_while_the_camera_restarts_ends_cancelled()
        {
            using (var camera = new CameraServer(new CameraState { RebootDuration = TimeSpan.FromSeconds(3) }))
            {
                var process = new RebootProcessFactory(new RebootProcessMonitor()).Create(Mac, new AtomicSdk(camera.Host, camera.Port));
                RebootProcessStoppedEventArgs stopped = null;
                var done = new ManualResetEventSlim();
                var running = new ManualResetEventSlim();
                process.OnRebootProcessStarted += (s, e) => running.Set();
                process.OnRebootProcessStopped += (s, e) => { stopped = e; done.Set(); };

                process.Start();
                Assert.True(running.Wait(Limit));
                process.Cancel();

                Assert.True(done.Wait(Limit));
                Assert.Equal(RebootProcessStatus.Cancelled, stopped.Status);
                Assert.True(process.IsStopped);
            }
        }

        [Fact]
        public void Reboot_process_fails_when_the_camera_cannot_be_reached()
        {
            {
                var process = new RebootProcessFactory(new RebootProcessMonitor()).Create(Mac, new AtomicSdk("127.0.0.1", FreePort()));
                string error = null;
                process.OnRebootProcessError += (s, e) => error = e.ErrorMessage;

                Assert.Equal(RebootProcessStatus.Failed, RunToEnd(process));
                Assert.NotNull(error);
            }
        }

        private static RebootProcessStatus RunToEnd(IRebootProcess process)
        {
            RebootProcessStoppedEventArgs stopped = null;
            var done = new ManualResetEventSlim();
            process.OnRebootProcessStopped += (s, e) => { stopped = e; done.Set(); };
            process.Start();
            Assert.True(done.Wait(Limit));
            return stopped.Status;
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
