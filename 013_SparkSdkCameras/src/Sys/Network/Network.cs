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

        public static bool operator ==(Network a, Network b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.Primary == b.Primary && a.Secondary == b.Secondary;
        }

        public static bool operator !=(Network a, Network b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            return this == (Network)obj;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(Primary, Secondary);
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

        public static bool operator ==(NetworkAdapterConfiguration a, NetworkAdapterConfiguration b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.GetType() == b.GetType() && a.Hostname == b.Hostname && a.Dhcp == b.Dhcp && a.Ip == b.Ip && a.Mask == b.Mask &&
                   a.Gateway == b.Gateway && a.Dns == b.Dns && a.HttpPort == b.HttpPort && a.RtspPort == b.RtspPort;
        }

        public static bool operator !=(NetworkAdapterConfiguration a, NetworkAdapterConfiguration b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkAdapterConfiguration && this == (NetworkAdapterConfiguration)obj;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(Hostname, Dhcp, Ip, Mask, Gateway, Dns, HttpPort, RtspPort);
        }
    }

    public class PrimaryNetworkAdapterConfiguration : NetworkAdapterConfiguration
    {
    }

    public class SecondaryNetworkAdapterConfiguration : NetworkAdapterConfiguration
    {
    }
}
