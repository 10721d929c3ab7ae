/*
 * Reads and writes Windows network adapter settings through WMI, and checks NetworkInterface
 * capabilities. IP-enabled Win32_NetworkAdapterConfiguration entries are keyed by InterfaceIndex.
 * For names, link state and speed, each entry is joined to Win32_NetworkAdapter on the same index,
 * and NetConnectionID is preferred over Caption. GetCardConfiguration fills a
 * NetworkCardConfiguration snapshot, and SetCardConfiguration takes one back to apply static or
 * DHCP addressing through WMI method calls. Every call enumerates the WMI classes again; nothing
 * is cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;

namespace Spark.Utils.Net
{
    /// <summary>
    /// Data contract snapshot of one adapter's addressing. The defaults describe a DHCP adapter
    /// with no addresses, which is also what GetCardConfiguration returns for an unknown index.
    /// </summary>
    [Serializable, DataContract]
    public class NetworkCardConfiguration
    {
        [DataMember]
        public uint InterfaceIndex;

        [DataMember]
        public string ConnectionName = String.Empty;

        [DataMember]
        public bool DHCPEnabled = true;

        /// <summary>
        /// IpAddress and SubnetMask are parallel lists. SetCardConfiguration sends them whole as
        /// the IPAddress and SubnetMask arrays of EnableStatic, so each address pairs with the mask
        /// at the same position.
        /// </summary>
        [DataMember]
        public List<string> IpAddress = new List<string>();

        [DataMember]
        public List<string> SubnetMask = new List<string>();

        /// <summary>
        /// Holds a single gateway: reading keeps the first DefaultIPGateway entry, and writing
        /// sends a one-element array.
        /// </summary>
        [DataMember]
        public string Gateway = String.Empty;

        /// <summary>
        /// Reading keeps only the first two DNSServerSearchOrder entries; writing skips null or
        /// empty ones.
        /// </summary>
        [DataMember]
        public string PrimaryDNS = String.Empty;

        [DataMember]
        public string SecondaryDNS = String.Empty;

        [DataMember]
        public string MacAddress = String.Empty;

        /// <summary>
        /// Connected and MaxSpeed are set only when a Win32_NetworkAdapter with the same
        /// InterfaceIndex is found; otherwise they stay false and 0.
        /// </summary>
        [DataMember]
        public bool Connected;

        [DataMember]
        public ulong MaxSpeed;

        /// <summary>
        /// The string form is the connection name alone.
        /// </summary>
        public override string ToString()
        {
            return ConnectionName;
        }
    }

    public static class NetworkConfiguration
    {
        /// <summary>
        /// Maps InterfaceIndex to a display name for each IP-enabled configuration, skipping
        /// captions that contain the TV/Video connection text. Dictionary.Add throws if two such
        /// configurations report the same index.
        /// </summary>
        public static Dictionary<uint, string> GetNeworkCards()
        {
            Dictionary<uint, string> cards = new Dictionary<uint, string>();
            //Lista de nic TCP/IP habilitados y con Ip.
            ManagementClass mgmtClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moCollection = mgmtClass.GetInstances();
            foreach (ManagementObject mo in moCollection)
            {

                if ((bool)mo["ipEnabled"] && !mo["Caption"].ToString().Contains("Microsoft TV/Video Connection"))
                {
                    // Win32_NetworkAdapter is enumerated again for every enabled configuration.
                    // The caption remains the name unless an adapter with the same index has a
                    // non-null NetConnectionID; if several do, the last one wins.
                    ManagementClass mg = new ManagementClass("Win32_NetworkAdapter");
                    ManagementObjectCollection mc = mg.GetInstances();
                    string card = mo["Caption"].ToString();
                    foreach (ManagementObject mO in mc)
                    {
                        // Indexes are compared as strings, and adapters without an index are
                        // skipped.
                        if ((mO["InterfaceIndex"] != null))
                            if (mo["InterfaceIndex"].ToString() == mO["InterfaceIndex"].ToString())
                            {
                                if (mO["NetConnectionID"] != null)
                                    card = mO["NetConnectionID"].ToString();
                            }
                    }
                    cards.Add((UInt32)mo["InterfaceIndex"], card);

                }
            }
            return cards;
        }

        /// <summary>
        /// Each card triggers its own GetCardConfiguration, which enumerates WMI again, so n cards
        /// cost n+1 full enumerations.
        /// </summary>
        public static Dictionary<uint, NetworkCardConfiguration> GetCardsConfiguration()
        {
            Dictionary<uint, NetworkCardConfiguration> configurations = new Dictionary<uint, NetworkCardConfiguration>();
            Dictionary<uint, string> cards = GetNeworkCards();
            foreach (uint index in cards.Keys)
            {
                configurations.Add(index, GetCardConfiguration(index));
            }
            return configurations;
        }

        /// <summary>
        /// Returns the first IPAddress entry of the enabled configuration with this index, or an
        /// empty string if none matches. The loop doesn't stop early, so if several match, the last
        /// one with addresses wins.
        /// </summary>
        public static string GetCardIpAddress(uint interfaceIndex)
        {
            string ipAdd = string.Empty;
            ManagementClass mgmtClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moCollection = mgmtClass.GetInstances();
            foreach (ManagementObject mo in moCollection)
            {
                if ((bool)mo["ipEnabled"])
                {
                    uint index = (UInt32)mo["InterfaceIndex"];
                    if (interfaceIndex == index)
                    {
                        String[] ips = (String[])mo["IPAddress"];
                        if (ips.Length > 0)
                            ipAdd = ips[0];
                    }
                }
            }
            return ipAdd;
        }

        /// <summary>
        /// Compares against the names GetNeworkCards produces (NetConnectionID or Caption), exactly
        /// and case-sensitively. Resolving the first match's index then costs another WMI
        /// enumeration.
        /// </summary>
        public static string GetCardIpAddressFromConnectionName(string connectionName)
        {
            foreach (var card in GetNeworkCards())
            {
                if (card.Value == connectionName)
                    return GetCardIpAddress(card.Key);
            }
            return string.Empty;
        }

        /// <summary>
        /// Fills a snapshot for the enabled configuration with this index. When none matches, the
        /// untouched defaults come back with InterfaceIndex 0.
        /// </summary>
        public static NetworkCardConfiguration GetCardConfiguration(uint interfaceIndex)
        {
            NetworkCardConfiguration config = new NetworkCardConfiguration();

            ManagementClass mgmtClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moCollection = mgmtClass.GetInstances();
            foreach (ManagementObject mo in moCollection)
            {
                if ((bool)mo["ipEnabled"])
                {
                    uint index = (UInt32)mo["InterfaceIndex"];
                    if (interfaceIndex == index)
                    {
                        // All four arrays are read before the adapter join. ips and subnets are
                        // copied whole, keeping their positional pairing.
                        String[] ips = (String[])mo["IPAddress"];
                        String[] subnets = (String[])mo["IPSubnet"];
                        String[] gateways = (String[])mo["DefaultIPGateway"];
                        String[] dnsServerSearchOrder = (String[])mo["DNSServerSearchOrder"];

                        config.InterfaceIndex = index;


                        // Joins to Win32_NetworkAdapter on InterfaceIndex to get the friendly
                        // name, connection status and speed.
                        ManagementClass mg = new ManagementClass("Win32_NetworkAdapter");
                        ManagementObjectCollection mc = mg.GetInstances();
                        config.ConnectionName = mo["Caption"].ToString();
                        foreach (ManagementObject mO in mc)
                        {
                            if ((mO["InterfaceIndex"] != null))
                                if (mo["InterfaceIndex"].ToString() == mO["InterfaceIndex"].ToString())
                                {
                                    if (mO["NetConnectionID"] != null)
                                        config.ConnectionName = mO["NetConnectionID"].ToString();
                                    // Convert.ToUInt16 and Convert.ToUInt64 turn a null property
                                    // into 0, so a missing status reads as not connected and a
                                    // missing speed as 0. Only the status values 2 and 9 set
                                    // Connected.
                                    config.Connected = Convert.ToUInt16(mO["NetConnectionStatus"]) == 2 || Convert.ToUInt16(mO["NetConnectionStatus"]) == 9;
                                    config.MaxSpeed = Convert.ToUInt64(mO["Speed"]);
                                }
                        }



                        if (ips.Length > 0)
                            config.IpAddress.AddRange(ips);

                        if (subnets.Length > 0)
                            config.SubnetMask.AddRange(subnets);

                        // DefaultIPGateway can be null, so it is checked before its first entry is
                        // taken.
                        if (gateways != null && gateways.Length > 0)
                            config.Gateway = gateways[0];

                        // Example: [a] gives primary a and an empty secondary; [a, b, c] gives a
                        // and b, and c is dropped.
                        if (dnsServerSearchOrder != null && dnsServerSearchOrder.Length > 0)
                        {
                            if (dnsServerSearchOrder.Length == 1)
                            {
                                config.PrimaryDNS = dnsServerSearchOrder[0].ToString();
                                config.SecondaryDNS = string.Empty;
                            }
                            else if (dnsServerSearchOrder.Length > 1)
                            {
                                config.PrimaryDNS = dnsServerSearchOrder[0].ToString();
                                config.SecondaryDNS = dnsServerSearchOrder[1].ToString();
                            }
                        }

                        // DHCPEnabled is read through its string form and parsed back into a bool.
                        config.DHCPEnabled = Convert.ToBoolean(mo["DHCPEnabled"].ToString());
                        config.MacAddress = (mo["MACAddress"]).ToString();

                    }
                }
            }

            return config;
        }

        /// <summary>
        /// Applies the snapshot to every enabled configuration with this index. Static mode runs
        /// EnableStatic, then SetGateways, then SetDNSServerSearchOrder, and stops at the first
        /// step whose ReturnValue exceeds 1, returning that value. It returns 65 when a call yields
        /// no ReturnValue. DHCP mode runs EnableDHCP and then sends an empty DNS list.
        /// </summary>
        public static UInt32 SetCardConfiguration(uint interfaceIndex, NetworkCardConfiguration NetworkCardConfiguration)
        {
            ManagementClass mgmtClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moCollection = mgmtClass.GetInstances();

            UInt32 outcome = 0;

            foreach (ManagementObject mo in moCollection)
            {
                if ((bool)mo["IPEnabled"])
                {
                    uint index = (UInt32)mo["InterfaceIndex"];
                    if (interfaceIndex == index)
                    {
                        // Both parameter objects are prepared before any call is made; the gateway
                        // cost metric is fixed at 1.
                        if (NetworkCardConfiguration.DHCPEnabled == false)
                        {
                            ManagementBaseObject setIP = null;
                            ManagementBaseObject setGateway = null;
                            ManagementBaseObject setDNS = null;


                            //IP
                            setIP = mo.GetMethodParameters("EnableStatic");
                            //Gateway
                            setGateway = mo.GetMethodParameters("SetGateways");

                            setGateway["DefaultIPGateway"] = new string[] { NetworkCardConfiguration.Gateway };
                            setGateway["GatewayCostMetric"] = new int[] { 1 };

                            setIP["IPAddress"] = NetworkCardConfiguration.IpAddress.ToArray();
                            setIP["SubnetMask"] = NetworkCardConfiguration.SubnetMask.ToArray();


                            var result = mo.InvokeMethod("EnableStatic", setIP, null);
                            if (result["ReturnValue"] != null)
                            {
                                outcome = (uint)result["ReturnValue"];
                                // A ReturnValue of 0 or 1 counts as success and lets the next step
                                // run; anything larger is returned at once.
                                if (outcome <= 1)
                                {
                                    // An empty Gateway skips SetGateways.
                                    if (!string.IsNullOrEmpty(NetworkCardConfiguration.Gateway))
                                        result = mo.InvokeMethod("SetGateways", setGateway, null);
                                    if (result["ReturnValue"] != null)
                                    {
                                        outcome = (uint)result["ReturnValue"];
                                        if (outcome <= 1)
                                        {
                                            //DNS
                                            List<string> DNSs = new List<string>();
                                            // Null or empty DNS entries are left out; if both are,
                                            // an empty search order is sent.
                                            if (NetworkCardConfiguration.PrimaryDNS != null)
                                                if (NetworkCardConfiguration.PrimaryDNS != string.Empty)
                                                    DNSs.Add(NetworkCardConfiguration.PrimaryDNS);
                                            if (NetworkCardConfiguration.SecondaryDNS != null)
                                                if (NetworkCardConfiguration.SecondaryDNS != string.Empty)
                                                    DNSs.Add(NetworkCardConfiguration.SecondaryDNS);

                                            setDNS = mo.GetMethodParameters("SetDNSServerSearchOrder");
                                            if (setDNS == null)
                                                continue;
                                            setDNS["DNSServerSearchOrder"] = DNSs.ToArray();
                                            result = mo.InvokeMethod("SetDNSServerSearchOrder", setDNS, null);

                                            if (result["ReturnValue"] != null)
                                            {
                                                outcome = (uint)result["ReturnValue"];
                                                // On success the loop goes on to any further
                                                // matching configuration instead of returning. The
                                                // final return then yields this outcome unless a
                                                // later match overwrites it.
                                                if (outcome <= 1)
                                                    continue;
                                                else
                                                    return outcome;
                                            }
                                            else
                                                return 65;

                                        }
                                        else
                                            return outcome;
                                    }
                                    else
                                        return 65;

                                }
                                else
                                    return outcome;
                            }
                            else
                                return 65;
                        }
                        else  //For Dhcp
                        {
                            ManagementBaseObject enableDHCP = null;
                            ManagementBaseObject dhcpDNS = null;

                            //IP
                            enableDHCP = mo.GetMethodParameters("EnableDHCP");
                            var result = mo.InvokeMethod("EnableDHCP", enableDHCP, null);
                            if (result["ReturnValue"] != null)
                            {
                                outcome = (uint)result["ReturnValue"];
                                if (outcome <= 1)
                                {
                                    //DNS
                                    List<string> DNSs = new List<string>();

                                    dhcpDNS = mo.GetMethodParameters("SetDNSServerSearchOrder");
                                    if (dhcpDNS != null)
                                    {
                                        // In DHCP mode the DNS search order is always set to an
                                        // empty array.
                                        dhcpDNS["DNSServerSearchOrder"] = DNSs.ToArray();
                                        result = mo.InvokeMethod("SetDNSServerSearchOrder", dhcpDNS, null);
                                        if (result["ReturnValue"] != null)
                                        {
                                            outcome = (uint)result["ReturnValue"];
                                            if (outcome <= 1)
                                                continue;
                                            else
                                                return outcome;
                                        }
                                        else
                                            return 65;
                                    }
                                }
                                else
                                    return outcome;
                            }
                            else
                                return 65;
                        }
                    }
                }
            }
            // Reached when every matching configuration succeeded or none matched. A value of 0
            // can mean either case, and 1 comes from a successful last step.
            return outcome;
        }

        /// <summary>
        /// Returns true only for a non-loopback interface that is up and supports each requested
        /// feature; a false flag skips its check. For multicast, the interface must list at least
        /// one multicast address and also report SupportsMulticast.
        /// </summary>
        public static bool CheckNetworkInterfaceIpSupport(NetworkInterface ni, bool ipv4Support, bool ipv6Support, bool multicastSupport)
        {
            // Test if ipv4-loopback
            if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
            {
                return false;
            }

            IPInterfaceProperties ipProp = ni.GetIPProperties();
            if (multicastSupport)
            {


                // Test for multicast addresses
                if (!ipProp.MulticastAddresses.Any())
                {
                    return false;
                }
                // Test for multicast
                if (!ni.SupportsMulticast)
                {
                    return false;
                }
            }
            // Test if up
            if (ni.OperationalStatus != OperationalStatus.Up)
            {
                return false;
            }


            // Test is ipv4
            if (ipv4Support)
            {
                if (!ni.Supports(NetworkInterfaceComponent.IPv4))
                {
                    return false;
                }
            }

            // Test is ipv6
            if (ipv6Support)
            {
                if (!ni.Supports(NetworkInterfaceComponent.IPv6))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
