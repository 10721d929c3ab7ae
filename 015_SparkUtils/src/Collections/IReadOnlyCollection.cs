/*
 * An enumerable sequence with covariant T that also reports its element count.
 */
using System.Collections;
using System.Collections.Generic;

namespace Spark.Utils.Collections {
    public interface IReadOnlyCollection<out T> : IEnumerable<T>, IEnumerable {
        int Count {
            get;
        }
    }
}
