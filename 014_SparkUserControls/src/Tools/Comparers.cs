using System;
using System.Collections.Generic;

namespace Spark.UserControls
{
    /// <summary>
    /// Orders keys like their own comparison but never calls two keys equal, so a sorted list keeps several
    /// entries of the same key (alarms signaled at the same time) in the order they were added.
    /// </summary>
    public class DuplicateKeyComparer<TKey> : IComparer<TKey> where TKey : IComparable
    {
        public int Compare(TKey x, TKey y)
        {
            int result = x.CompareTo(y);
            return result == 0 ? 1 : result;
        }
    }

    /// <summary>
    /// Orders strings the way people read them: runs of digits by their value ("Alarm 2" before "Alarm 10"),
    /// the rest as text, ignoring case.
    /// </summary>
    public class StringAlphanumericComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (x == null || y == null)
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    var nx = x.Substring(si, i - si).TrimStart('0');
                    var ny = y.Substring(sj, j - sj).TrimStart('0');
                    int result = nx.Length != ny.Length ? nx.Length.CompareTo(ny.Length) : string.CompareOrdinal(nx, ny);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else
                {
                    int result = char.ToUpperInvariant(x[i]).CompareTo(char.ToUpperInvariant(y[j]));
                    if (result != 0)
                    {
                        return result;
                    }
                    i++;
                    j++;
                }
            }
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
