/*
 * Declares the discovery service contract. Callers set credentials and a request timeout and
 * choose from the offered protocols and network bindings. They then start discovery with chosen
 * addresses, protocols and criteria. Found devices arrive through NewDiscoveredDeviceReceived,
 * between the started and stopped events.
 */
using System.Collections.Generic;
using System;
namespace Spark.Cameras.Services.CameraDiscoveryService
{
    public interface IDiscoveryService
    {
        System.Net.ICredentials Credentials { get; set; }
        uint ApiRequestsTimeout { get; set; }

        string[] AvailableProtocols { get; }
        NetworkBinding[] AvailableNetworkBindings { get; }

        void StartDiscovery(
            IEnumerable<System.Net.IPAddress> networkBindings,
            IEnumerable<string> protocols,
            DiscoveryCriteria criteria);
        void StopDiscovery();

        bool IsRunning { get; }

        event EventHandler DiscoveryStarted;
        event EventHandler DiscoveryStopped;
        event DiscoveredDeviceEventHandler NewDiscoveredDeviceReceived;
    }
}
