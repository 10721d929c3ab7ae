/*
 * IPAddress and PhysicalAddress helpers: the IPv4 link-local range and its usable addresses,
 * stepping to the next IPv4 address and ordering IPv4 addresses.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Spark.Utils.Extensions
{
    public static class IPAddressExtensions
    {
        /// <summary>
        /// First and last usable IPv4 link-local addresses: 169.254.0.0/16 without its first and last 256 addresses.
        /// </summary>
        public static readonly IPAddress LINK_LOCAL_MIN_USABLE_IPV4_ADDRESS = IPAddress.Parse("169.254.1.0");
        public static readonly IPAddress LINK_LOCAL_MAX_USABLE_IPV4_ADDRESS = IPAddress.Parse("169.254.254.255");

        /// <summary>
        /// The link-local mask 255.255.0.0 as the in-memory (network byte order) value the IP helper API takes.
        /// </summary>
        public static readonly uint LINK_LOCAL_SUBNET_IPV4_MASK_INT = BitConverter.ToUInt32(IPAddress.Parse("255.255.0.0").GetAddressBytes(), 0);

        /// <summary>
        /// The IPv4 address after address (255.255.255.255 wraps to 0.0.0.0).
        /// </summary>
        public static IPAddress Increment(this IPAddress address)
        {
            uint value = unchecked(ToHostOrder(address) + 1);
            var bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
            return new IPAddress(bytes);
        }

        public static bool IsLower(this IPAddress address, IPAddress other)
        {
            return ToHostOrder(address) < ToHostOrder(other);
        }

        public static bool IsGreater(this IPAddress address, IPAddress other)
        {
            return ToHostOrder(address) > ToHostOrder(other);
        }

        public static bool IsLowerOrEqual(this IPAddress address, IPAddress other)
        {
            return ToHostOrder(address) <= ToHostOrder(other);
        }

        private static uint ToHostOrder(IPAddress address)
        {
            if (address == null) throw new ArgumentNullException("address");
            if (address.AddressFamily != AddressFamily.InterNetwork) throw new ArgumentException("Only IPv4 addresses are ordered.", "address");
            var bytes = address.GetAddressBytes();
            return ((uint)bytes[0] << 24) | ((uint)bytes[1] << 16) | ((uint)bytes[2] << 8) | bytes[3];
        }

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
