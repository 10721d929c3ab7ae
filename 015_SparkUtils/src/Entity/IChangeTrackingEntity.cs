/*
 * Change-tracking contracts. An entity reports whether it was added, updated or removed and can
 * accept or discard its changes. The collection form holds such entities and lists its added,
 * removed and changed members.
 */
using System.Collections.Generic;

namespace Spark.Utils.Entity
{
	public interface IChangeTrackingEntity
	{
		bool IsUpdated { get; }
		bool IsAdded { get; }
		bool IsRemoved { get; }
		bool HasChanges { get; }

		void AcceptChanges();
		void DiscardChanges();
	}

	public interface IChangeTrackingEntityCollection<TChangeTrackingEntity> : ICollection<TChangeTrackingEntity>, IChangeTrackingEntity
			where TChangeTrackingEntity : IChangeTrackingEntity
	{
		void AddRange(IEnumerable<TChangeTrackingEntity> collection);
		IEnumerable<TChangeTrackingEntity> Added { get; }
		IEnumerable<TChangeTrackingEntity> Removed { get; }
		IEnumerable<TChangeTrackingEntity> Changed { get; }
	}

}
