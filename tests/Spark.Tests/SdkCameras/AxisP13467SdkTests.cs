using System;
using System.Linq;
using CameraStandIn;
using Spark.Sdk.Cameras.Axis;
using Spark.Sdk.Cameras.VirtualPtz;
using Xunit;

namespace Spark.Tests.SdkCameras
{
    public class AxisP13467SdkTests
    {
        private static readonly DateTime T0 = new DateTime(2024, 5, 6, 10, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void Reads_version_from_the_parameters()
        {
            using (var camera = new CameraServer(new CameraState { FirmwareVersion = "5.40.9", Model = "P-1", ProductId = "P-1-E", MacAddress = "00-40-8C-00-00-01" }))
            {
                var version = new AxisP13467Sdk(camera.Host, camera.Port).GetVersionInfo();

                Assert.Equal("5.40.9", version.Firmware);
                Assert.Equal("P-1", version.Model);
                Assert.Equal("P-1-E", version.ProductId);
                Assert.Equal("00-40-8C-00-00-01", version.Serial);
            }
        }

        [Fact]
        public void Network_settings_sent_are_read_back()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var sdk = new AxisP13467Sdk(camera.Host, camera.Port);

                sdk.SetNetwork("axis-a", null, true, null, "10.2.0.70", null, "255.255.0.0", null, "10.2.0.2", null, "10.2.0.1", null, null, null, 8554, null, null, null, null, null);
                var network = sdk.GetNetwork();

                Assert.Equal("axis-a", network.Primary.Hostname);
                Assert.True(network.Primary.Dhcp);
                Assert.Equal("10.2.0.70", network.Primary.Ip);
                Assert.Equal("255.255.0.0", network.Primary.Mask);
                Assert.Equal("10.2.0.1", network.Primary.Gateway);
                Assert.Equal("10.2.0.2", network.Primary.Dns);
                Assert.Equal(8554u, network.Primary.RtspPort);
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
                var sdk = new AxisP13467Sdk(camera.Host, camera.Port);

                Assert.Equal(new[] { r2.Id }, sdk.GetArchive("3", T0.AddMinutes(50), T0.AddMinutes(90)).Recordings.Select(r => r.Id));
                Assert.Equal(new[] { r1.Id, r2.Id, r3.Id }, sdk.GetArchive().Single(s => s.Id == "3").Recordings.Select(r => r.Id));
                Assert.Equal(new[] { r1.Id, r2.Id }, sdk.GetArchiveFirst("3", 2).Recordings.Select(r => r.Id));
                Assert.Equal(new[] { r3.Id }, sdk.GetArchiveLast("3", 1).Recordings.Select(r => r.Id));
            }
        }

        [Fact]
        public void Virtual_ptz_move_to_is_read_back_as_the_same_window()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var sdk = new AxisP13467Sdk(camera.Host, camera.Port);
                var start = sdk.GetMoveTo("1");
                Assert.Equal(1920, start.Size.Width);

                sdk.DoMoveTo("1", 960, 540, 720, 270, Reference.TopLeft);
                var window = sdk.GetMoveTo("1");

                Assert.Equal(45, camera.State.Pan);
                Assert.Equal(960, window.Size.Width);
                Assert.Equal(540, window.Size.Height);
                Assert.Equal(720, window.Position.X);
                Assert.Equal(270, window.Position.Y);
            }
        }

        [Fact]
        public void Relative_pan_is_sent_with_a_decimal_point_on_a_comma_culture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (var camera = new CameraServer(new CameraState()))
                {
                    new AxisP13467Sdk(camera.Host, camera.Port).DoMove("1", 1, null, MoveMethod.Relative);

                    Assert.Equal(3.6, camera.State.Pan, 6);
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Reboot_restarts_the_camera()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var sdk = new AxisP13467Sdk(camera.Host, camera.Port);

                sdk.DoReboot();

                Assert.Equal(1, CameraFiles.WaitFor(() => camera.State.Reboots, n => n == 1));
                Assert.Equal("01.00.00", CameraFiles.WaitFor(sdk.GetVersionInfo, v => v != null).Firmware);
            }
        }
    }
}
