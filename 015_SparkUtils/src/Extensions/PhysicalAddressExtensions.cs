/*
 * PhysicalAddress written as hex byte pairs joined by a separator (00-11-22-33-44-55).
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Spark.Utils.Extensions
{
    public static class PhysicalAddressExtensions
    {
        public static string ToString(this PhysicalAddress address, char separator)
        {
            if (address == null) throw new ArgumentNullException("address");
            return string.Join(separator.ToString(), address.GetAddressBytes().Select(b => b.ToString("X2")));
        }
    }
}
