using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Sys.Network
{
    /// <summary>
    /// The network configuration of the camera's adapters.
    /// </summary>
    [XmlRoot("net")]
    public class Network
    {
        public Network()
        {
            Primary = new PrimaryNetworkAdapterConfiguration();
            Secondary = new SecondaryNetworkAdapterConfiguration();
        }

        [XmlElement("primary")]
        public PrimaryNetworkAdapterConfiguration Primary { get; set; }

        [XmlElement("secondary")]
        public SecondaryNetworkAdapterConfiguration Secondary { get; set; }

        public override string ToString()
        {
            return string.Format("Primary: [{0}] Secondary: [{1}]", Primary, Secondary);
        }
    }

    /// <summary>
    /// The configuration of one network adapter.
    /// </summary>
    public abstract class NetworkAdapterConfiguration
    {
        [XmlElement("hostname")]
        public string Hostname { get; set; }

        [XmlElement("dhcp")]
        public bool Dhcp { get; set; }

        [XmlElement("ip")]
        public string Ip { get; set; }

        [XmlElement("mask")]
        public string Mask { get; set; }

        [XmlElement("gateway")]
        public string Gateway { get; set; }

        [XmlElement("dns")]
        public string Dns { get; set; }

        [XmlElement("httpport")]
        public uint HttpPort { get; set; }

        [XmlElement("rtspport")]
        public uint RtspPort { get; set; }

        public override string ToString()
        {
            return string.Format("Hostname: {0} Dhcp: {1} Ip: {2} Mask: {3} Gateway: {4} Dns: {5} HttpPort: {6} RtspPort: {7}", Hostname, Dhcp, Ip, Mask, Gateway, Dns, HttpPort, RtspPort);
        }
    }

    public class PrimaryNetworkAdapterConfiguration : NetworkAdapterConfiguration
    {
    }

    public class SecondaryNetworkAdapterConfiguration : NetworkAdapterConfiguration
    {
    }
}
