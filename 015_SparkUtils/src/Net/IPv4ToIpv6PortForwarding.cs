/*
 * Fixes the v4tov6 schema and forwards everything else to PortForwarding. PortForwarding validates
 * the ports and addresses, runs netsh, and returns true only on exit code 0.
 */
namespace Spark.Utils.Net
{
    public static class IPv4ToIpv6PortForwarding
    {
        public static bool SetPortForwardingRule(int listenPort, int connectPort,string connectAddress, string listenAddress = "")
        {
            return PortForwarding.SetPortForwardingRule("v4tov6", listenPort, connectPort, connectAddress, listenAddress);
        }

        public static bool AddPortForwardingRule(int listenPort, int connectPort, string connectAddress, string listenAddress = "")
        {
            return PortForwarding.AddPortForwardingRule("v4tov6", listenPort, connectPort, connectAddress, listenAddress);
        }

        /// <summary>
        /// A rule is found by listen port and an optional listen address, so no connect values are
        /// needed.
        /// </summary>
        public static bool DeletePortForwardingRule(int listenPort,  string listenAddress = "")
        {
            return PortForwarding.DeletePortForwardingRule("v4tov6", listenPort, listenAddress);
        }
    }
}
