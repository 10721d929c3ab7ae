/*
 * Wraps one network adapter together with the address families it may use, and derives its
 * addresses and identifiers on demand. AllIpAddresses reads the adapter's unicast addresses and
 * keeps those in the allowed families. IpAddresses and LinkLocalAddresses split that set into
 * non-link-local and link-local parts, and the HasLink checks build on the latter. Nothing is
 * cached, so every property read queries the adapter again. A null adapter yields empty arrays,
 * empty strings and index -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spark.Utils.Extensions;

namespace Spark.Cameras.Services.CameraDiscoveryService
{
    public class NetworkBinding
    {
        public NetworkBinding(System.Net.NetworkInformation.NetworkInterface adapter,
                              System.Collections.Generic.IEnumerable<System.Net.Sockets.AddressFamily> supportedAdressFamilies)
        {
            Adapter = adapter;
            SupportedAdressFamilies = supportedAdressFamilies;
        }

        public System.Net.NetworkInformation.NetworkInterface Adapter { get; internal set; }

        public IEnumerable<System.Net.Sockets.AddressFamily> SupportedAdressFamilies { get; protected set; }

        public System.Net.IPAddress[] AllIpAddresses
        {
            get
            {
                if (Adapter == null)
                    return new System.Net.IPAddress[0];

                // Null or empty families mean both IPv4 and IPv6 are kept. DiscoveryService passes
                // IPv4 only, so its bindings report only IPv4 addresses.
                var supportedFamilies = SupportedAdressFamilies != null && SupportedAdressFamilies.Any()
                                            ? SupportedAdressFamilies
                                            : new List<System.Net.Sockets.AddressFamily>()
                                                  {
                                                      System.Net.Sockets.AddressFamily.InterNetwork,
                                                      System.Net.Sockets.AddressFamily.InterNetworkV6
                                                  };
                var props = Adapter.GetIPProperties();
                
                return (from addr in props.UnicastAddresses
                        where supportedFamilies.Contains(addr.Address.AddressFamily)
                        select addr.Address).ToArray();
            }
        }

        public System.Net.IPAddress[] IpAddresses
        {
            get
            {
                // The two filters are exact complements over AllIpAddresses, so every address
                // appears in exactly one of IpAddresses or LinkLocalAddresses.
                return AllIpAddresses.Where(a => !a.IsIpv4LinkLocal() && !a.IsIPv6LinkLocal).ToArray();
            }
        }

        public System.Net.IPAddress[] LinkLocalAddresses
        {
            get
            {
                return AllIpAddresses.Where(a => a.IsIpv4LinkLocal() || a.IsIPv6LinkLocal).ToArray();
            }
        }

        public bool HasLinkLocalAddress
        {
            get
            {
                return LinkLocalAddresses.Any();
            }
        }
        
        public bool HasIpv4LinkLocalAddress
        {
            get
            {
                // IPv6 link-local addresses count for HasLinkLocalAddress but not here.
                return LinkLocalAddresses.Any(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
            }
        }

        public string ConnectionName
        {
            get
            {
                return Adapter == null ? string.Empty : String.Format("{0} - {1}", Adapter.Name, Adapter.Description);
            }
        }

        public string AdapterId 
        {
            get
            {
                return Adapter == null ? string.Empty : Adapter.Id;
            }
        }
        
        public int AdapterIndex
        {
            get
            {
                if (Adapter == null)
                    return -1;

                try
                {
                    // Any exception while reading the IPv4 properties is mapped to -1, the same
                    // value returned for a missing adapter.
                    return Adapter.GetIPProperties().GetIPv4Properties().Index;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }
    }
}
