using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;

namespace Spark.Interop.PluginManager
{
    /// <summary>
    /// A device found by a discovery plug-in.
    /// </summary>
    public class DiscoveryResult
    {
        public string DiscoveryProtocol { get; internal set; }
        public string VendorName { get; internal set; }
        public string ModelName { get; internal set; }
        public string ModelNumber { get; internal set; }
        public string FriendlyName { get; internal set; }
        public string PresentationUrl { get; internal set; }
        public string SerialNumber { get; internal set; }
        public IPAddress[] IPAddresses { get; internal set; }
        public PhysicalAddress MACAddress { get; internal set; }
        public IDictionary<string, string> AdditionalInfo { get; internal set; }
    }
}
