/*
 * IPAddress helpers.
 */
using System.Net;
using System.Net.Sockets;

namespace Spark.Utils.Extensions
{
    public static class IPAddressExtensions
    {
        /// <summary>
        /// True for an IPv4 link-local (APIPA) address, 169.254.0.0/16.
        /// </summary>
        public static bool IsIpv4LinkLocal(this IPAddress address)
        {
            if (address == null || address.AddressFamily != AddressFamily.InterNetwork)
            {
                return false;
            }
            var bytes = address.GetAddressBytes();
            return bytes[0] == 169 && bytes[1] == 254;
        }
    }
}
