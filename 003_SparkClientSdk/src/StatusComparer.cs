/*
 * Equality comparers for status names and statuses, for use as keys in dictionaries, sets or LINQ
 * distinct. Each treats two nulls as equal and one null as unequal. The status comparers look at a
 * single key, so statuses that differ elsewhere still compare equal.
 */
using Spark.Utils;
using System;
using System.Collections.Generic;
namespace Spark.Client.Sdk
{
    /// <summary>
    /// A class to compare some Status objects.
    /// </summary>
    public class StatusNameComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // string.Equals with no comparison argument is ordinal and case-sensitive, so "Speed"
            // and "speed" differ.
            return x.Equals(y);
        }

        public int GetHashCode(string obj)
        {
            return obj.GetHashCode();
        }
    }

    /// <summary>
    /// A class to compare some Status objects.
    /// </summary>
    public class StatusComparer : IEqualityComparer<IStatus>
    {
        public bool Equals(IStatus x, IStatus y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // Only the type uid counts, so two distinct statuses that share it are treated as
            // duplicates.
            return x.UniqueTypeUid == y.UniqueTypeUid;
        }

        public int GetHashCode(IStatus obj)
        {
            return obj.UniqueTypeUid.GetHashCode();
        }
    }

    /// <summary>
    /// A class to compare some Status objects.
    /// </summary>
    public class CategoryComparer : IEqualityComparer<IStatus>
    {
        public bool Equals(IStatus x, IStatus y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // Only the subcategory counts, so statuses of different types in one subcategory are
            // treated as equal.
            return x.Subcategory == y.Subcategory;
        }

        public int GetHashCode(IStatus obj)
        {
            // Hashes the same field that Equals compares, so equal statuses land in the same hash
            // bucket.
            return obj.Subcategory.GetHashCode();
        }
    }
}
