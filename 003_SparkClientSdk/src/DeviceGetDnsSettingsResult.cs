/*
 * Holds a device's DNS settings: a result code, whether DHCP supplies the servers, and separate
 * lists of DHCP-provided and manually set servers. NoAnswer sets the code to Error, UseDhcp to
 * false and both lists to null, so check for null before enumerating DhcpServers or ManualServers.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public class DeviceGetDnsSettingsResult : Result
    {
        /// <summary>
        /// Both lists are stored by reference, not copied.
        /// </summary>
        public DeviceGetDnsSettingsResult(bool commandSent, bool answerReceived, DeviceDnsResult getDnsResult, bool useDhcp, List<string> dhcpServers, List<string> manualServers) : base(commandSent, answerReceived)
        {
            GetDnsResult = getDnsResult;
            UseDhcp = useDhcp;
            DhcpServers = dhcpServers;
            ManualServers = manualServers;
        }

        public DeviceDnsResult GetDnsResult { get; private set; }

        public bool UseDhcp { get; private set; }

        public List<string> DhcpServers { get; private set; }

        public List<string> ManualServers { get; private set; }

        public static DeviceGetDnsSettingsResult FromAnswer(DeviceDnsResult getDnsResult, bool useDhcp, List<string> dhcpServers, List<string> manualServers)
        {
            return new DeviceGetDnsSettingsResult(true, true, getDnsResult, useDhcp, dhcpServers, manualServers);
        }

        public static DeviceGetDnsSettingsResult NoAnswer(bool commandSent)
        {
            return new DeviceGetDnsSettingsResult(commandSent, false, DeviceDnsResult.Error, false, null, null);
        }
    }
}
