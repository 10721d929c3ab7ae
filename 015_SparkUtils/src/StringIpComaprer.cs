using System;
using System.Collections.Generic;

namespace Spark.Utils
{
    /// <summary>
    /// Orders IP addresses by their numbers part by part (10.0.0.9 before 10.0.0.10); a string that is no
    /// address (a node without one) comes first, and two such strings compare as text.
    /// </summary>
    public class StringIpComaprer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            System.Net.IPAddress a, b;
            bool isA = x != null && System.Net.IPAddress.TryParse(x, out a);
            bool isB = y != null && System.Net.IPAddress.TryParse(y, out b);
            if (!isA || !isB)
            {
                return isA == isB ? string.Compare(x, y, StringComparison.OrdinalIgnoreCase) : (isA ? 1 : -1);
            }

            byte[] ba = System.Net.IPAddress.Parse(x).GetAddressBytes();
            byte[] bb = System.Net.IPAddress.Parse(y).GetAddressBytes();
            if (ba.Length != bb.Length)
            {
                return ba.Length.CompareTo(bb.Length);
            }
            for (int i = 0; i < ba.Length; i++)
            {
                if (ba[i] != bb[i])
                {
                    return ba[i].CompareTo(bb[i]);
                }
            }
            return 0;
        }
    }
}
