using CameraStandIn;
using Spark.Sdk.Cameras.Legacy;
using Spark.Sdk.Cameras.Sys.Maintenance;
using Xunit;

namespace Spark.Tests.SdkCameras
{
    public class LegacyV1SdkTests
    {
        [Fact]
        public void Reads_version_from_the_parameter_groups()
        {
            using (var camera = new CameraServer(new CameraState { FirmwareVersion = "4.2.1", Brand = "B", Model = "M", Serial = "S-7", MacAddress = "00-AA-BB-CC-DD-EE" }))
            {
                var version = new LegacyV1Sdk(camera.Host, camera.Port).GetVersionInfo();

                Assert.Equal("4.2.1", version.Firmware);
                Assert.Equal("B", version.Brand);
                Assert.Equal("M", version.Model);
                Assert.Equal("S-7", version.Serial);
                Assert.Equal("00-AA-BB-CC-DD-EE", version.ProductId);
            }
        }

        [Fact]
        public void An_empty_parameter_keeps_the_next_one()
        {
            using (var camera = new CameraServer(new CameraState { Brand = "", Model = "M" }))
            {
                var version = new LegacyV1Sdk(camera.Host, camera.Port).GetVersionInfo();

                Assert.Equal("", version.Brand);
                Assert.Equal("M", version.Model);
            }
        }

        [Fact]
        public void Network_settings_sent_are_read_back()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var sdk = new LegacyV1Sdk(camera.Host, camera.Port);

                sdk.SetNetwork(null, null, null, null, "10.2.0.60", null, "255.255.0.0", null, "10.2.0.2", null, "10.2.0.1", null, null, null, 8554, null, null, null, null, null);
                var network = sdk.GetNetwork();

                Assert.False(network.Primary.Dhcp);
                Assert.Equal("10.2.0.60", network.Primary.Ip);
                Assert.Equal("255.255.0.0", network.Primary.Mask);
                Assert.Equal("10.2.0.1", network.Primary.Gateway);
                Assert.Equal("10.2.0.2", network.Primary.Dns);
                Assert.Equal(8554u, network.Primary.RtspPort);
                Assert.Throws<System.ArgumentException>(() => sdk.SetNetwork(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null));
            }
        }

        [Fact]
        public void Firmware_upgrade_runs_through_progress_and_reboot_to_the_new_version()
        {
            using (var camera = new CameraServer(new CameraState { FirmwareVersion = "4.0.0" }))
            {
                var sdk = new LegacyV1Sdk(camera.Host, camera.Port);
                string file = CameraFiles.Temp(CameraFiles.LegacyFirmware("4.1.0", "SR-M2-100;SR-M5-200"));
                using (var parser = sdk.CreateFirmwareUpgradeFileParser())
                {
                    parser.Open(file);
                    Assert.Equal("SR-S2-100", parser.Parse().SupportedProductCode);
                }

                var uploaded = sdk.DoFirmwareUpgrade(file, new LegacyV1FirmwareUpgradeSettings());
                Assert.Equal("4.1.0", uploaded.Version.Firmware);

                Assert.Equal(75, sdk.GetFirmwareUpgradeProgress().Percentage);
                Assert.Equal(99, sdk.GetFirmwareUpgradeProgress().Percentage);
                Assert.Equal(100, sdk.GetFirmwareUpgradeProgress().Percentage);

                Assert.Equal(RebootStatus.Completed, CameraFiles.WaitFor(sdk.GetRebootStatus, s => s == RebootStatus.Completed));
                Assert.Equal("4.1.0", sdk.GetVersionInfo().Firmware);
            }
        }

        [Fact]
        public void Invalid_firmware_upload_is_reported_by_progress()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var sdk = new LegacyV1Sdk(camera.Host, camera.Port);

                sdk.DoFirmwareUpgrade(CameraFiles.Temp(CameraFiles.LegacyFirmware("4.1.0", "SR-S2-1", startCode: 3)), new LegacyV1FirmwareUpgradeSettings());

                Assert.Throws<Spark.Sdk.FirmwareUpgradeFileFormatException>(() => sdk.GetFirmwareUpgradeProgress());
            }
        }

        [Fact]
        public void Reboot_status_goes_from_rebooting_to_completed()
        {
            using (var camera = new CameraServer(new CameraState()))
            {
                var sdk = new LegacyV1Sdk(camera.Host, camera.Port);

                sdk.DoReboot();

                Assert.Equal(RebootStatus.Rebooting, sdk.GetRebootStatus());
                Assert.Equal(RebootStatus.Completed, CameraFiles.WaitFor(sdk.GetRebootStatus, s => s == RebootStatus.Completed));
                Assert.Equal(1, camera.State.Reboots);
            }
        }
    }
}
