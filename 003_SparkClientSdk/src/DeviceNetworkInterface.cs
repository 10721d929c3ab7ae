/*
 * Models one network interface as reported by a device: an enabled flag, its name and MAC text,
 * and its IPv4 setup. The IPv4 part holds a DHCP flag, a gateway, a list of manually set
 * addresses, and single link-local and DHCP-obtained addresses. Each address is an address string
 * and a netmask string. Every value is stored as given with no parsing or format check, and no
 * property can change after construction.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public class DeviceNetworkInterface
    {
        public DeviceNetworkInterface(bool enabled, DeviceNetworkInterfaceInfo info, DeviceNetworkInterfaceIPV4 ipv4)
        {
            Enabled = enabled;
            Info = info;
            IPV4 = ipv4;
        }

        public bool Enabled { get; private set; }

        public DeviceNetworkInterfaceInfo Info { get; private set; }

        public DeviceNetworkInterfaceIPV4 IPV4 { get; private set; }
    }

    public class DeviceNetworkInterfaceInfo
    {
        /// <summary>
        /// Argument order is MAC address first, then name, while the properties declare Name first.
        /// </summary>
        public DeviceNetworkInterfaceInfo(string macAddress, string name)
        {
            MacAddress = macAddress;
            Name = name;
        }

        public string Name { get; private set; }

        public string MacAddress { get; private set; }
    }

    public class DeviceNetworkInterfaceIPV4
    {
        public DeviceNetworkInterfaceIPV4(bool enabled, bool dhcp, string gateway, List<DeviceNetworkIPV4Address> manual, DeviceNetworkIPV4Address linkLocal, DeviceNetworkIPV4Address fromDHCP)
        {
            Enabled = enabled;
            DHCP = dhcp;
            Gateway = gateway;
            Manual = manual;
            LinkLocal = linkLocal;
            FromDHCP = fromDHCP;
        }

        public bool Enabled { get; private set; }

        public bool DHCP { get; private set; }

        public string Gateway { get; private set; }

        /// <summary>
        /// Several manual addresses fit in this list, while LinkLocal and FromDHCP hold one address
        /// each.
        /// </summary>
        public List<DeviceNetworkIPV4Address> Manual { get; private set; }

        public DeviceNetworkIPV4Address LinkLocal { get; private set; }

        public DeviceNetworkIPV4Address FromDHCP { get; private set; }
    }

    public class DeviceNetworkIPV4Address
    {
        public DeviceNetworkIPV4Address(string address, string netMask)
        {
            Address = address;
            NetMask = netMask;
        }

        public string Address { get; private set; }

        public string NetMask { get; private set; }
    }

}
