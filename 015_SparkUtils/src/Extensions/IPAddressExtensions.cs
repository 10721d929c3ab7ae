/*
 * IPAddress and PhysicalAddress helpers.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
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

        /// <summary>
        /// The address as hexadecimal byte pairs joined by <paramref name="separator"/>, e.g.
        /// 00-1A-2B-3C-4D-5E.
        /// </summary>
        public static string ToString(this PhysicalAddress address, char separator)
        {
            return string.Join(separator.ToString(), address.GetAddressBytes().Select(b => b.ToString("X2")));
        }
    }
}
