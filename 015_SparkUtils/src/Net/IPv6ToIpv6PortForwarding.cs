/*
 * Fixes the v6tov6 schema and forwards everything else to PortForwarding. PortForwarding validates
 * the ports and addresses, runs netsh, and returns true only on exit code 0.
 */
namespace Spark.Utils.Net
{
    public static class IPv6ToIpv6PortForwarding
    {
        public static bool SetPortForwardingRule(int listenPort, int connectPort,string connectAddress, string listenAddress = "")
        {
            return PortForwarding.SetPortForwardingRule("v6tov6", listenPort, connectPort, connectAddress, listenAddress);
        }

        public static bool AddPortForwardingRule(int listenPort, int connectPort, string connectAddress, string listenAddress = "")
        {
            return PortForwarding.AddPortForwardingRule("v6tov6", listenPort, connectPort, connectAddress, listenAddress );
        }

        public static bool DeletePortForwardingRule(int listenPort, string listenAddress = "")
        {
            return PortForwarding.DeletePortForwardingRule("v6tov6", listenPort, listenAddress);
        }

        /// <summary>
        /// Passes no schema, because PortForwarding rejects a schema or arguments for reset.
        /// </summary>
        public static bool ResetPortForwarding()
        {
            return PortForwarding.ResetPortForwarding();
        }
    }
}
