using System.Collections.Generic;
using System.Net;
using System.Threading;
using Spark.Cameras.Services.CameraDiscoveryService;
using Xunit;

namespace Spark.Tests.Cameras
{
    /// <summary>
    /// 001's discovery service over 008's discovery client and the plug-in manager stand-in
    /// (stubs/PluginManagerNative, whose configuration holds one Onvif device on 127.0.0.1).
    /// </summary>
    public class CameraDiscoveryServiceTests
    {
        /// <summary>
        /// The service as the program builds it, with the link-local address handling (which adds
        /// 169.254.x.x addresses to the network cards and ARP-probes them) left out: nothing here
        /// touches the host's cards or leaves the loopback.
        /// </summary>
        private class LoopbackDiscoveryService : DiscoveryService
        {
            public LoopbackDiscoveryService() : base(null) { }

            protected override void AddIpv4LinkLocalAddress() { }

            protected override void AddIpv4LinkLocalAddress(IPAddress startingIp) { }

            protected override void RemovePreviouslyAddedIpv4LinkLocalAddress() { }
        }

        [Fact]
        public void Discovery_ListsTheDeviceThePluginFindsWithItsAddressAndPort()
        {
            var devices = new List<DiscoveredDevice>();
            using (var found = new ManualResetEventSlim())
            using (var service = new LoopbackDiscoveryService())
            {
                Assert.Contains("Onvif", service.AvailableProtocols);
                service.NewDiscoveredDeviceReceived += (s, e) => { lock (devices) devices.Add(e.Device); found.Set(); };

                service.StartDiscovery(new[] { IPAddress.Loopback }, new[] { "Onvif" },
                    new DiscoveryCriteria { Duration = 5000, VendorNames = new List<string> { "Spark" } });

                Assert.True(service.IsRunning);
                Assert.True(found.Wait(10000));
                service.StopDiscovery();
            }

            var device = Assert.Single(devices);
            Assert.Equal("Onvif", device.Protocol);
            Assert.Equal("SPARK", device.VendorName);
            Assert.Equal("LB-1", device.ProductCode);
            Assert.Equal("LB0000000001", device.SerialNumber);
            Assert.Equal(new[] { IPAddress.Loopback }, device.IpAddresses);
            Assert.Equal("020000000001", device.MacAddress.ToString());
            Assert.Equal(8080, device.HttpPort);
        }

        [Fact]
        public void Discovery_WithoutDurationListsTheDeviceUntilStopped()
        {
            using (var found = new ManualResetEventSlim())
            using (var service = new LoopbackDiscoveryService())
            {
                service.NewDiscoveredDeviceReceived += (s, e) => found.Set();

                service.StartDiscovery(new[] { IPAddress.Loopback }, new[] { "Onvif" },
                    new DiscoveryCriteria { Duration = 0, VendorNames = new List<string> { "Spark" } });

                Assert.True(found.Wait(10000));
                Assert.True(service.IsRunning);
                service.StopDiscovery();
                Assert.False(service.IsRunning);
            }
        }

        [Fact]
        public void Discovery_DropsDevicesOfVendorsOutsideTheCriteria()
        {
            var devices = new List<DiscoveredDevice>();
            using (var stopped = new ManualResetEventSlim())
            using (var service = new LoopbackDiscoveryService())
            {
                service.NewDiscoveredDeviceReceived += (s, e) => { lock (devices) devices.Add(e.Device); };
                service.DiscoveryStopped += (s, e) => stopped.Set();

                service.StartDiscovery(new[] { IPAddress.Loopback }, new[] { "Onvif" },
                    new DiscoveryCriteria { Duration = 1, VendorNames = new List<string> { "OtherVendor" } });

                // the service stops by itself Duration + 5 s after the start
                Assert.True(stopped.Wait(15000));
            }

            Assert.Empty(devices);
        }
    }
}
