/*
 * An analytics type reported for an edge stream, made of a name and its status strings. The type
 * counts as enabled when it has at least one status. Two types are equal when their names match
 * exactly and their statuses match in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spark.Client.Sdk.Export
{
    internal class AnalyticsStreamOnEdgeType : IAnalyticsStreamOnEdgeType, IEquatable<IAnalyticsStreamOnEdgeType>
    {
        public AnalyticsStreamOnEdgeType(string name, IEnumerable<string> statuses)
        {
            Name = name;
            Statuses = statuses;
        }

        public string Name { get; private set; }

        public bool IsEnabled
        {
            // An empty status sequence means the type is disabled.
            get { return Statuses.Any(); }
        }

        public IEnumerable<string> Statuses { get; private set; }

        public bool Equals(IAnalyticsStreamOnEdgeType other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Order matters: statuses ["a","b"] and ["b","a"] are not equal.
            return string.Equals(Name, other.Name) && Statuses.SequenceEqual(other.Statuses);
        }
    }
}
