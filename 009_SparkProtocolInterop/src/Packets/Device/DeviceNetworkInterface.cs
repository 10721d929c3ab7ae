namespace Spark.Protocol.Interop.Packets.Device
{
    using System.Collections.Generic;

    /// <summary>A camera's network interface as GetNetworkInterfaces answers and SetNetworkInterface sends it.</summary>
    public class DeviceNetworkInterface
    {
        public bool Enabled { get; set; }
        public DeviceNetworkInterfaceInfo Info { get; set; }
        public DeviceNetworkInterfaceIPV4 IPV4 { get; set; }
    }

    public class DeviceNetworkInterfaceInfo
    {
        public string Hwaddress { get; set; }
        public string Name { get; set; }
    }

    public class DeviceNetworkInterfaceIPV4
    {
        public DeviceNetworkInterfaceIPV4()
        {
            Manual = new List<DeviceNetworkIPV4Address>();
        }

        public bool Enabled { get; set; }
        public bool DHCP { get; set; }
        public string Gateway { get; set; }
        public List<DeviceNetworkIPV4Address> Manual { get; set; }
        public DeviceNetworkIPV4Address LinkLocal { get; set; }
        public DeviceNetworkIPV4Address FromDHCP { get; set; }
    }

    public class DeviceNetworkIPV4Address
    {
        public string Address { get; set; }
        public string NetMask { get; set; }
    }
}
