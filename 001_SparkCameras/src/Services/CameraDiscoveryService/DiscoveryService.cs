/*
 * Builds a discovery service from the protocols the plugin manager reports at construction, with
 * one client plugin each. It also lists the host's network adapters that pass an interface support
 * check, each wrapped in a binding limited to IPv4.
 */
using System.Linq;
using Topics.Radical.Windows.Presentation.Boot;
using Spark.Interop.PluginManager;

namespace Spark.Cameras.Services.CameraDiscoveryService
{
    /// <summary>
    ///     A discovery service based on the available discovery protocol plugins.
    /// </summary>
    [DisableAutomaticRegistration]
    public class DiscoveryService : BaseDiscoveryService
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DiscoveryService"/> class.
        /// </summary>
        /// <param name="cameraFactory">Instance to create cameras.</param>
        public DiscoveryService(ICameraFactory cameraFactory)
            : base(cameraFactory)
        {
            // Each reported protocol gets one DiscoveryClientPlugin in the base class plugin list,
            // in the order the manager yields them.
            foreach (var protocol in PluginManager.AvailableDiscoveryProtocols)
            {
                plugins.Add(new DiscoveryClientPlugin(protocol));
            }
        }

        public override NetworkBinding[] AvailableNetworkBindings
        {
            get
            {
                var items = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();

                // The bindings get an explicit IPv4-only list; a null or empty list would make
                // NetworkBinding fall back to both IPv4 and IPv6.
                var supportedFamilies = new System.Collections.Generic.List<System.Net.Sockets.AddressFamily>()
                                            {
                                                System.Net.Sockets.AddressFamily.InterNetwork
                                            };
                // Interfaces are queried again on every read, so each call returns a new array
                // built from the current adapters.
                var result = items.Where(a => Spark.Utils.Net.NetworkConfiguration.CheckNetworkInterfaceIpSupport(a, true, false, true))
                                   .Select(a => new NetworkBinding(a, supportedFamilies)).ToArray();
                return result;
            }
        }
    }
}
