/*
 * Declares one protocol-specific discovery backend. Its StartDiscovery takes no protocol list,
 * because the plugin exposes its own Protocol.
 */
using System.Collections.Generic;
namespace Spark.Cameras.Services.CameraDiscoveryService
{
    public interface IDiscoveryServicePlugin
    {
        string Protocol { get; }
        void StartDiscovery(
            IEnumerable<System.Net.IPAddress> networkBindings,
            DiscoveryCriteria criteria);
        void StopDiscovery();
        event DiscoveredDeviceEventHandler NewDiscoveredDeviceReceived;
    }
}
