/*
 * A collection that tracks its own changes, listing added and removed items and allowing bulk adds
 * through AddRange.
 */
using System.Collections.Generic;

namespace Spark.Utils.Entity
{
	public interface IChangeTrackingCollection<T> : ICollection<T>,IChangeTrackingEntity
	{
		void AddRange(IEnumerable<T> collection);
		IEnumerable<T> Added { get; }
		IEnumerable<T> Removed { get; }
	}
}
