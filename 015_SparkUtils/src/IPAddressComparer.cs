/*
 * Compares IP addresses by their value (family and bytes), for set operations over address lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Spark.Utils
{
    public class IPAddressComparer : IEqualityComparer<IPAddress>
    {
        public bool Equals(IPAddress x, IPAddress y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return x.AddressFamily == y.AddressFamily && x.GetAddressBytes().SequenceEqual(y.GetAddressBytes());
        }

        public int GetHashCode(IPAddress obj)
        {
            return obj == null ? 0 : obj.GetAddressBytes().Aggregate(17, (h, b) => h * 31 + b);
        }
    }
}
