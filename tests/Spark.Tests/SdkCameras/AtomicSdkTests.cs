using System;
using System.IO;
using System.Linq;
using System.Net;
using CameraStandIn;
using Spark.Sdk;
using Spark.Sdk.Cameras.Atomic;
using Spark.Sdk.Cameras.Legacy;
using Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Sdk.Cameras.VirtualPtz;
using Xunit;

namespace Spark.Tests.SdkCameras
{
    public class AtomicSdkTests
    {
        private static readonly DateTime T0 = new DateTime(2024, 5, 6, 10, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void Reads_info_and_version()
        {
            using (var camera = new CameraServer(new CameraState { Model = "Model A", Serial = "S-42", FirmwareVersion = "03.01.00" }))
            {
                var sdk = new AtomicSdk(camera.Host, camera.Port);

                var info = sdk.GetInfo();
                Assert.Equal("Model A", info.Version.Model);
                Assert.Equal(7, info.Streams.Length);
                Assert.Equal(1920, info.Sensor.Resolution.Width);
                Assert.Equal("03.01.00", sdk.GetVersionInfo().Firmware);
                Assert.Equal("S-42", sdk.GetVersionInfo().Serial);
            }
        }

        [Fact]
        public void Network_settings_sent_are_read_back()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var sdk = new AtomicSdk(camera.Host, camera.Port);

                sdk.SetNetwork("cam-a", null, false, null, "10.2.0.50", "10.3.0.50", "255.255.0.0", null, "10.2.0.2", null, "10.2.0.1", null, null, null, 8554, null, null, null, null, null);
                var network = sdk.GetNetwork();

                Assert.Equal("cam-a", network.Primary.Hostname);
                Assert.Equal("10.2.0.50", network.Primary.Ip);
                Assert.Equal("255.255.0.0", network.Primary.Mask);
                Assert.Equal("10.2.0.1", network.Primary.Gateway);
                Assert.Equal("10.2.0.2", network.Primary.Dns);
                Assert.Equal(8554u, network.Primary.RtspPort);
                Assert.Equal("10.3.0.50", network.Secondary.Ip);
                Assert.Equal((uint)camera.Port, network.Primary.HttpPort);
            }
        }

        [Fact]
        public void Lists_recordings_within_a_range_and_the_first_and_last()
        {
            var state = new CameraState();
            var r1 = state.AddRecording("3", T0, T0.AddMinutes(10));
            var r2 = state.AddRecording("3", T0.AddHours(1), T0.AddHours(1).AddMinutes(10));
            var r3 = state.AddRecording("3", T0.AddHours(2), T0.AddHours(2).AddMinutes(10));
            using (var camera = new CameraServer(state))
            {
                var sdk = new AtomicSdk(camera.Host, camera.Port);

                var inRange = sdk.GetArchive("3", T0.AddMinutes(50), T0.AddMinutes(90));
                Assert.Equal(new[] { r2.Id }, inRange.Recordings.Select(r => r.Id));
                Assert.Equal(r2.StartTime, inRange.Recordings[0].StartTime);
                Assert.Equal(r2.StopTime, inRange.Recordings[0].StopTime);

                var all = sdk.GetArchive(T0.AddMinutes(50), T0.AddMinutes(90));
                Assert.Equal(new[] { r2.Id }, all.Single(s => s.Id == "3").Recordings.Select(r => r.Id));

                Assert.Equal(new[] { r1.Id, r2.Id }, sdk.GetArchiveFirst("3", 2).Recordings.Select(r => r.Id));
                Assert.Equal(new[] { r3.Id }, sdk.GetArchiveLast("3", 1).Recordings.Select(r => r.Id));
            }
        }

        [Fact]
        public void First_and_last_of_a_stream_without_recordings_are_empty()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var sdk = new AtomicSdk(camera.Host, camera.Port);

                Assert.Empty(sdk.GetArchiveFirst("4", 1).Recordings);
                Assert.Empty(sdk.GetArchiveLast(1).Single(s => s.Id == "4").Recordings);
            }
        }

        [Fact]
        public void Firmware_upgrade_reports_the_uploaded_version_after_the_reboot()
        {
            using (var camera = new CameraServer(new CameraState { FirmwareVersion = "01.00.00" }))
            {
                var sdk = new AtomicSdk(camera.Host, camera.Port);
                string file = CameraFiles.Temp(CameraFiles.AtomicFirmware(2, 3, 4, T0.Date));

                var uploaded = sdk.DoFirmwareUpgrade(file, new AtomicFirmwareUpgradeSettings());

                Assert.Equal("02.03.04", uploaded.Version.Firmware);
                Assert.Equal(T0.Date, uploaded.Version.Date);
                var version = CameraFiles.WaitFor(sdk.GetVersionInfo, v => v.Firmware == "02.03.04");
                Assert.Equal("02.03.04", version.Firmware);
                Assert.Equal(T0.Date, version.Date);
                Assert.Equal(1, camera.State.Reboots);
            }
        }

        [Theory]
        [InlineData("atomic-start-code")]
        [InlineData("atomic-short")]
        [InlineData("legacy-start-code")]
        public void Malformed_firmware_file_is_rejected(string kind)
        {
            byte[] content =
                kind == "atomic-start-code" ? CameraFiles.AtomicFirmware(1, 0, 0, T0.Date, "XP") :
                kind == "atomic-short" ? new byte[] { (byte)'S', (byte)'P', 0 } :
                CameraFiles.LegacyFirmware("1.0", "SR-S2-1", startCode: 7);
            var sdk = kind.StartsWith("atomic") ? (Spark.Sdk.Cameras.IAtomicSdk)new AtomicSdk("127.0.0.1") : new LegacyV1Sdk("127.0.0.1");

            using (var parser = sdk.CreateFirmwareUpgradeFileParser())
            {
                parser.Open(CameraFiles.Temp(content));
                Assert.Throws<FirmwareUpgradeFileFormatException>(() => parser.Parse());
            }
        }

        [Fact]
        public void Reboot_takes_the_camera_away_and_back()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var sdk = new AtomicSdk(camera.Host, camera.Port);

                sdk.DoReboot();

                var refused = CameraFiles.WaitFor(() => { try { sdk.GetTime(); return false; } catch (WebException e) { return e.Status == WebExceptionStatus.ConnectFailure; } }, r => r);
                Assert.True(refused);
                Assert.NotNull(CameraFiles.WaitFor(sdk.GetTime, t => t != null).Utc);
                Assert.Equal(1, camera.State.Reboots);
            }
        }

        [Fact]
        public void Recording_control_starts_and_stops_a_recording()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var sdk = new AtomicSdk(camera.Host, camera.Port);

                sdk.DoRecordingControl("4", RecordingCommand.start, RecordingContext.Recording, TimeSpan.Zero);
                Assert.True(sdk.GetRecordingControl("4").Recording);
                Assert.Null(sdk.GetArchive("4").Recordings.Single().StopTime);

                sdk.DoRecordingControl("4", RecordingCommand.stop, RecordingContext.Recording, TimeSpan.Zero);
                Assert.False(sdk.GetRecordingControl().Single(s => s.Id == "4").Recording);
                Assert.NotNull(sdk.GetArchive("4").Recordings.Single().StopTime);

                Assert.Throws<NotSupportedException>(() => sdk.DoRecordingControl("4", RecordingCommand.start, RecordingContext.now, TimeSpan.Zero));
            }
        }

        [Fact]
        public void Virtual_ptz_move_to_sets_the_window()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var sdk = new AtomicSdk(camera.Host, camera.Port);

                sdk.DoMoveTo("1", 960, 540, 100, 50, Reference.Center, MoveToMethod.Linear, 2);
                var window = sdk.GetMoveTo("1");

                Assert.Equal(960, window.Size.Width);
                Assert.Equal(540, window.Size.Height);
                Assert.Equal(100, window.Position.X);
                Assert.Equal(50, window.Position.Y);
                Assert.Equal(Reference.Center, window.Position.Reference);
                Assert.Throws<ArgumentNullException>(() => sdk.DoMoveTo("1", null, null, null, null, null));
            }
        }

        [Fact]
        public void Live_snapshot_is_a_jpeg()
        {
            using (var camera = new CameraServer(new CameraState()))
            using (var snapshot = new AtomicSdk(camera.Host, camera.Port).GetLiveSnapshot("1"))
            {
                var bytes = new MemoryStream();
                snapshot.CopyTo(bytes);
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes.ToArray().Take(2));
            }
        }

        [Fact]
        public void Camera_error_body_raises_SparkSdkException_with_its_code()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var sdk = new AtomicSdk(camera.Host, camera.Port);

                var error = Assert.Throws<SparkSdkException>(() => sdk.GetArchive("99"));

                Assert.Equal(404003, error.NativeErrorCode);
                Assert.Equal(SparkSdkErrorCode.InvalidStream, error.ErrorCode);
            }
        }
    }
}
